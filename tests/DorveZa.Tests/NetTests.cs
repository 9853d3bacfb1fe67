using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace DorveZa.Tests
{
	/// <summary>
	/// The program with the net on, shared by NetTests: the licence server stand-in on a free port,
	/// amasvrcgi.xml made by it as the README says, and the program started there on a thread of its
	/// own (as Main runs it). Its album holds a.mpg (published) and b.mpg (not published); its P2P
	/// server listens on port 6310 for the rest of the process, so there is one such program.
	/// </summary>
	public class NetPeer : IDisposable
	{
		public AppHost H;
		public Start S;
		public string A, B, Ip;
		Process lcs;
		Thread ui;

		public NetPeer()
		{
			Exception err = null;
			ManualResetEvent up = new ManualResetEvent(false);
			ui = new Thread(delegate () {
				try
				{
					H = new AppHost();
					A = Movie("a", true);
					B = Movie("b", false);
					lcs = Python(H.Dir, "0");
					Python(H.Dir, "--amasvrcgi", new Uri(lcs.StandardOutput.ReadLine()).Port.ToString()).WaitForExit();
					File.Delete(new Start().getSettingPath());
					S = H.Open();
				}
				catch (Exception e) { err = e; }
				up.Set();
				Application.Run();
			});
			ui.SetApartmentState(ApartmentState.STA);
			ui.Start();
			up.WaitOne();
			if (err != null)
				throw err;
			Ip = Dns.Resolve(Dns.GetHostName()).AddressList[0].ToString();
		}

		string Movie(string name, bool upload)
		{
			string movie = H.Path2("mv", name + ".mpg"), album = H.Path2("ALBUM-001", "mv");
			Directory.CreateDirectory(album);
			Directory.CreateDirectory(H.Path2("mv"));
			Ffmpeg("-f lavfi -i testsrc=duration=3:size=320x240:rate=25 " + movie);
			Ffmpeg("-ss 1 -i " + movie + " -frames:v 1 " + Path.Combine(album, name + "00.jpg"));
			FileEval fe = new FileEval();
			fe.movieFile = movie;
			fe.movieFileSize = (int)new FileInfo(movie).Length;
			fe.movieFileSec = 3;
			fe.upload = upload;
			fe.nImgs = 1;
			fe.img[0].sec = 1;
			FileEval.WriteFileEval(Path.Combine(album, name + ".xml"), fe);
			return movie;
		}

		static void Ffmpeg(string args)
		{
			ProcessStartInfo psi = new ProcessStartInfo("ffmpeg", "-v error -y " + args);
			psi.UseShellExecute = false;
			Process.Start(psi).WaitForExit();
		}

		static Process Python(string dir, params string[] args)
		{
			ProcessStartInfo psi = new ProcessStartInfo("python3", Script() + " " + string.Join(" ", args));
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			psi.WorkingDirectory = dir;
			return Process.Start(psi);
		}

		static string Script([CallerFilePath] string me = "")
		{
			return Path.Combine(Path.GetDirectoryName(me), "..", "..", "stubs", "LicenseServer.py");
		}

		public void Dispose()
		{
			S.BeginInvoke((MethodInvoker)delegate { H.Dispose(); Application.ExitThread(); });
			ui.Join(10000);
			lcs.Kill();
		}
	}

	public class NetTests : IClassFixture<NetPeer>
	{
		NetPeer p;

		public NetTests(NetPeer peer)
		{
			p = peer;
			Environment.CurrentDirectory = p.H.Dir;
		}

		static ConfigData Config(Start s)
		{
			return AppHost.Field<ConfigData>(s, "config");
		}

		int Get(string file, string local)
		{
			P2PComm c = new P2PComm();
			Assert.True(c.Connect(p.Ip, 6310, 10));
			int ret = c.GetFile("me", file, local);
			c.Close();
			return ret;
		}

		[Fact]
		public void NetOnStartShowsTheRefusalAndServesThePublishedList()
		{
			Assert.Equal(1, Config(p.S).isNet);
			Assert.Contains(p.H.Dialogs, d => d.Contains("ライセンスサーバー（スタンドイン）はライセンスの確認とログインを受け付けません"));
			Button upList = AppHost.Field<Button>(p.S, "btnUpList");
			Assert.True(upList.Visible);
			Assert.False(upList.Enabled);
			Assert.False(AppHost.Field<TabControl>(p.S, "tcMain").TabPages.Contains(AppHost.Field<TabPage>(p.S, "tpNet")));

			P2PComm c = new P2PComm();
			Assert.True(c.Connect(p.Ip, 6310, 10));
			Assert.Equal(A_MV_ALBUM.protocolVer, c.CheckDest());
			c.Close();
			string list = p.H.Path2("list.xml");
			Assert.Equal(0, Get("ama-upload.xml", list));
			UcDirList published = new UcDirList();
			Assert.True(published.ReadFile(list));
			Assert.Single(published.dtFile.Rows);
			Assert.Equal(p.A, published.dtFile.Rows[0]["ColMovieFile"]);
		}

		[Fact]
		public void WithoutAmasvrcgiTheNetIsOff()
		{
			using (AppHost h = new AppHost())
			{
				Start s = h.Open();
				Assert.Equal(-1, Config(s).isNet);
				Assert.False(AppHost.Field<Button>(s, "btnUpList").Visible);
				Assert.DoesNotContain(h.Dialogs, d => d.Contains("スタンドイン"));
			}
		}

		[Fact]
		public void LoginWithAWrongKeyIsRefusedByTheServer()
		{
			Login l = AppHost.Field<Login>(p.S, "theLogin");
			p.S.Invoke((MethodInvoker)delegate {
				AppHost.Field<TextBox>(l, "tbNickname").Text = "me";
				AppHost.Field<TextBox>(l, "tbRegist").Text = "123456789012";
				AppHost.Call(l, "btnLogin_Click", null, EventArgs.Empty);
			});
			Assert.Equal(2, l.vpPassRetCode);
			Assert.Contains("ログインが許可されませんでした", AppHost.Field<Label>(l, "label1").Text);
			Assert.False(Config(p.S).isRegisted);
			Assert.False(Config(p.S).isNetConnected);
		}

		[Fact]
		public void ServerServesPublishedMoviesOnlyAndWithinTheUploadLimit()
		{
			string got = p.H.Path2("got.mpg");
			Assert.Equal(0, Get(p.A, got));
			Assert.Equal(File.ReadAllBytes(p.A), File.ReadAllBytes(got));
			Assert.Equal(-1, Get(p.B, p.H.Path2("b.mpg")));
			Assert.False(File.Exists(p.H.Path2("b.mpg")));
			ConfigData config = Config(p.S);
			config.numCurUp = config.numMaxUp;
			try { Assert.Equal(-1, Get(p.A, p.H.Path2("a2.mpg"))); }
			finally { config.numCurUp = 0; }
		}

		[Fact]
		public void PublishedListShowsOnlyPublishedMoviesOnceSignedIn()
		{
			ConfigData config = Config(p.S);
			DataTable merge = AppHost.Field<DataTable>(p.S, "dtMerge");
			p.S.Invoke((MethodInvoker)delegate {
				config.isNetConnected = true;	// behind the refused login
				try { AppHost.Call(p.S, "btnUpList_Click", null, EventArgs.Empty); }
				finally { config.isNetConnected = false; }
			});
			Assert.Single(merge.Rows);
			Assert.Equal(p.A, merge.Rows[0]["ColMovieFile"]);
			Assert.True(AppHost.Field<CheckBox>((UcThumb)merge.Rows[0]["ColUcThumb"], "cbxUpload").Enabled);
		}

		[Fact]
		public void PeerTabDownloadsThumbnailsAndAMovieWithProgress()
		{
			using (AppHost h = new AppHost())
			{
				Environment.CurrentDirectory = p.H.Dir;	// a second program beside the peer, on the same host
				Start s = h.Open();
				ConfigData config = Config(s);
				config.nickName = "me";
				config.isNetConnected = true;	// behind the refused login: the net tab stays
				TabControl tcMain = AppHost.Field<TabControl>(s, "tcMain");
				tcMain.TabPages.Add(AppHost.Field<TabPage>(s, "tpNet"));
				tcMain.SelectedTab = AppHost.Field<TabPage>(s, "tpNet");
				DataTable online = AppHost.Field<DataTable>(s, "dtOnline");
				DataRow r = online.NewRow();
				r["ColNickName"] = "peer";
				r["ColIP"] = p.Ip;
				r["ColIsOl"] = 30;
				online.Rows.Add(r);

				s.SelectP2P("peer", true);
				Assert.True(File.Exists(p.H.Path2("P2P", "peer", "ama-dnload.xml")));
				UcP2P tab = (UcP2P)AppHost.Field<TabControl>(s, "tcP2P").SelectedTab.Controls[0];
				DataTable list = AppHost.Field<DataTable>(tab, "dtList");
				Assert.Single(list.Rows);
				UcThumb row = (UcThumb)list.Rows[0]["ColUcThumb"];
				Assert.Equal(0, row.showMode);
				Assert.NotNull(AppHost.Field<PictureBox>(row, "pictureBox1").Image);

				row.btnCmd_Click(null, EventArgs.Empty);
				Assert.Equal("中止", row.btnCmd.Text);
				Assert.True(AppHost.Until(() => row.btnCmd.Text != "中止", 20000));
				string got = p.H.Path2("P2P", "peer", "a.mpg");
				Assert.Equal(File.ReadAllBytes(p.A), File.ReadAllBytes(got));
				ProgressBar bar = AppHost.Field<ProgressBar>(row, "pbAcq");
				Assert.Equal(new FileInfo(p.A).Length, bar.Maximum);
				Assert.Equal(bar.Maximum, bar.Value);

				// the peer is at its upload limit: the row tells so
				File.Delete(got);
				ConfigData peer = Config(p.S);
				peer.numCurUp = peer.numMaxUp;
				try
				{
					row.btnCmd_Click(null, EventArgs.Empty);
					Assert.True(AppHost.Until(() => row.btnCmd.Text != "中止", 20000));
				}
				finally { peer.numCurUp = 0; }
				Assert.Contains("相手の同時接続数を超えています。a.mpg", AppHost.Field<TextBox>(s, "tbDrag").Text);
			}
		}
	}
}
