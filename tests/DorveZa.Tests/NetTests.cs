using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using Xunit;

namespace DorveZa.Tests
{
	/// <summary>
	/// The peer of NetTests: the licence server stand-in (stubs/LicenseServer.py) on a free port, and
	/// the program started in a folder with amasvrcgi.xml made as the README says, as Main runs it but
	/// in an application domain of its own (its own Windows Forms, like another program; Mono's Windows
	/// Forms cannot run two UI threads on one X connection). Its album publishes a.mpg and not b.mpg;
	/// its P2P server listens on port 6310 for the rest of the process, so there is one such peer.
	/// </summary>
	public class NetPeer : IDisposable
	{
		public string Dir, A, B, Port, Ip;
		public Program Peer;
		Process lcs;

		public NetPeer()
		{
			Dir = Path.Combine(Path.GetTempPath(), "dz-peer-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(Dir, "mv"));
			A = Path.Combine(Dir, "mv", "a.mpg");
			B = Path.Combine(Dir, "mv", "b.mpg");
			Ffmpeg("-f lavfi -i testsrc=duration=5:size=320x240:rate=25 " + A);
			Ffmpeg("-f lavfi -i testsrc=duration=3:size=160x120:rate=25 " + B);
			lcs = Python(Dir, "0");
			Port = new Uri(lcs.StandardOutput.ReadLine()).Port.ToString();
			NetOnFolder(Dir);
			FreshSettings();
			AppDomain domain = AppDomain.CreateDomain("peer", null, AppDomain.CurrentDomain.SetupInformation);
			Peer = (Program)domain.CreateInstanceAndUnwrap(typeof(Program).Assembly.FullName, typeof(Program).FullName);
			Peer.Run(Dir);
			Ip = Dns.Resolve(Dns.GetHostName()).AddressList[0].ToString();
		}

		/// <summary>The peer program, in its own domain, on a UI thread of its own.</summary>
		public class Program : MarshalByRefObject
		{
			AppHost h;
			Start s;

			public void Run(string dir)
			{
				string err = null;
				ManualResetEvent up = new ManualResetEvent(false);
				Thread ui = new Thread(delegate () {
					try
					{
						h = new AppHost();
						Environment.CurrentDirectory = dir;
						s = h.Open();
					}
					catch (Exception e) { err = e.ToString(); }
					up.Set();
					Application.Run();
				});
				ui.SetApartmentState(ApartmentState.STA);
				ui.IsBackground = true;
				ui.Start();
				up.WaitOne();
				Assert.Null(err);
			}

			public void Stop()
			{
				// a serving thread ends by telling the window (BeginInvoke) and waits for it: let it end first
				for (int i = 0; i < 250 && AppHost.Field<ConfigData>(s, "config").numCurUp > 0; i++)
					Thread.Sleep(20);
				s.Invoke((MethodInvoker)delegate { h.Dispose(); Application.ExitThread(); });
			}

			public int IsNet { get { return AppHost.Field<ConfigData>(s, "config").isNet; } }
			public string LcsSvrCgi { get { return AppHost.Field<ConfigData>(s, "config").lcsSvrCgi; } }
			public string Dialogs { get { return string.Join("\n", h.Dialogs); } }

			public override object InitializeLifetimeService()
			{
				return null;
			}
		}

		/// <summary>The settings of a first start (the file is shared by every run on the machine).</summary>
		public static void FreshSettings()
		{
			string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "tsama.xml");
			using (StreamWriter sw = new StreamWriter(path))
				new XmlSerializer(typeof(ConfigData)).Serialize(sw, new ConfigData());
		}

		/// <summary>An album of a.mpg (published) and b.mpg with a capture each, and amasvrcgi.xml.</summary>
		public void NetOnFolder(string dir)
		{
			string album = Path.Combine(dir, "ALBUM-001", "mv");
			Directory.CreateDirectory(album);
			foreach (string m in new string[] { A, B })
			{
				string body = Path.GetFileNameWithoutExtension(m);
				Ffmpeg("-ss 1 -i " + m + " -frames:v 1 " + Path.Combine(album, body + "00.jpg"));
				FileEval fe = new FileEval();
				fe.movieFile = m;
				fe.movieFileSize = (int)new FileInfo(m).Length;
				fe.movieFileSec = 3;
				fe.upload = (m == A);
				fe.nImgs = 1;
				fe.img[0].sec = 1;
				FileEval.WriteFileEval(Path.Combine(album, body + ".xml"), fe);
			}
			Python(dir, "--amasvrcgi", Port).WaitForExit();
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
			Peer.Stop();
			lcs.Kill();
			try { Directory.Delete(Dir, true); } catch { }
		}
	}

	public class NetTests : IClassFixture<NetPeer>
	{
		const string Refusal = "このライセンスサーバー（スタンドイン）はライセンスの確認とログインを受け付けません。";
		NetPeer p;

		public NetTests(NetPeer peer)
		{
			p = peer;
			NetPeer.FreshSettings();
		}

		static ConfigData Config(Start s)
		{
			return AppHost.Field<ConfigData>(s, "config");
		}

		P2PComm Connect()
		{
			P2PComm c = new P2PComm();
			Assert.True(c.Connect(p.Ip, 6310, 10));
			return c;
		}

		/// <summary>A get-file request as P2PComm.GetFile starts it; returns the size the server answers.</summary>
		static string Ask(P2PComm c, string typ, string file, string nick = "me")
		{
			c.SendCmdNum(2);
			c.RecvCmdNum();
			c.SendString(typ);
			c.SendString(file);
			c.SendString(nick);
			return c.ReceiveString();
		}

		[Fact]
		public void NetOnStartShowsTheRefusalAndServesThePublishedList()
		{
			using (AppHost h = new AppHost())
			{
				p.NetOnFolder(h.Dir);
				Start s = h.Open();
				Assert.Equal(1, Config(s).isNet);
				Assert.Contains(h.Dialogs, d => d.Contains(Refusal));
				Button upList = AppHost.Field<Button>(s, "btnUpList");
				Assert.True(upList.Visible);
				Assert.False(upList.Enabled);
				Assert.False(AppHost.Field<TabControl>(s, "tcMain").TabPages.Contains(AppHost.Field<TabPage>(s, "tpNet")));
			}
			// the peer, started the same way, serves its published list
			Environment.CurrentDirectory = p.Dir;
			Assert.Equal(1, p.Peer.IsNet);
			Assert.Equal("http://127.0.0.1:" + p.Port + "/", p.Peer.LcsSvrCgi);
			Assert.Contains(Refusal, p.Peer.Dialogs);
			P2PComm c = Connect();
			Assert.Equal(A_MV_ALBUM.protocolVer, c.CheckDest());
			c.Close();
			Directory.CreateDirectory(Path.Combine(p.Dir, "got"));
			c = Connect();
			Assert.Equal(0, c.GetFile("me", "ama-upload.xml", Path.Combine(p.Dir, "got", "list.xml")));
			c.Close();
			UcDirList published = new UcDirList();
			Assert.True(published.ReadFile(Path.Combine(p.Dir, "got", "list.xml")));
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
				Assert.DoesNotContain(h.Dialogs, d => d.Contains(Refusal));
			}
		}

		[Fact]
		public void LoginWithAWrongKeyIsRefusedByTheServer()
		{
			using (AppHost h = new AppHost())
			{
				p.NetOnFolder(h.Dir);
				Start s = h.Open();
				Login l = AppHost.Field<Login>(s, "theLogin");
				AppHost.Field<TextBox>(l, "tbNickname").Text = "me";
				AppHost.Field<TextBox>(l, "tbRegist").Text = "123456789012";
				AppHost.Call(l, "btnLogin_Click", null, EventArgs.Empty);
				Assert.Contains(h.Dialogs, d => d.Contains(RM.l.GetString("LOGIN_LICENSE_NOTPASS_MSG")));
				Assert.Equal(2, l.vpPassRetCode);
				Assert.Contains("ログインが許可されませんでした", AppHost.Field<Label>(l, "label1").Text);
				Assert.False(Config(s).isRegisted);
				Assert.False(Config(s).isNetConnected);
			}
		}

		[Fact]
		public void ServerServesPublishedMoviesOnlyAndWithinTheUploadLimit()
		{
			Environment.CurrentDirectory = p.Dir;
			P2PComm r = Connect();
			Assert.Equal(0, r.GetFile("me", p.A, Path.Combine(p.Dir, "a2.mpg")));
			r.Close();
			Assert.Equal(File.ReadAllBytes(p.A), File.ReadAllBytes(Path.Combine(p.Dir, "a2.mpg")));
			r = Connect();
			Assert.Equal("-3", Ask(r, "0", p.B));	// not published: refused
			r.Close();
			r = Connect();
			Assert.Equal("-3", Ask(r, "0", Path.Combine("ALBUM-001", "..", "mv", "b.mpg")));	// album files only inside the album
			r.Close();
			r = Connect();
			Assert.Equal("-3", Ask(r, "0", p.B, "tsみんな"));	// so is the room image
			r.Close();
			List<P2PComm> held = new List<P2PComm>();
			try
			{
				for (int i = 0; i < new ConfigData().numMaxUp; i++)
				{
					held.Add(Connect());
					Assert.Equal(new FileInfo(p.A).Length.ToString(), Ask(held[i], "1", p.A));
				}
				r = Connect();
				Assert.Equal("-2", Ask(r, "0", p.A));	// as many uploads as allowed run: too many
				r.Close();
			}
			finally
			{
				foreach (P2PComm h in held)
					h.Close();
			}
		}

		[Fact]
		public void GetFileGivesUpOnASilentPeerAndResumesALongerPartialFile()
		{
			// a peer that takes the connection and sends nothing: the request ends after the timeout
			TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
			silent.Start();
			P2PComm c = new P2PComm();
			Assert.True(c.Connect("127.0.0.1", ((IPEndPoint)silent.LocalEndpoint).Port, 1));
			int ret = 0;
			Thread t = new Thread(delegate () { ret = c.GetFile("me", "x.mpg", Path.Combine(p.Dir, "x.mpg")); });
			t.IsBackground = true;
			t.Start();
			Assert.True(t.Join(10000));
			Assert.Equal(-1, ret);
			c.Close();
			silent.Stop();

			// a partial file longer than the movie: its blocks but the last one stay, the rest comes
			// from the peer and the old tail is cut
			Environment.CurrentDirectory = p.Dir;
			byte[] a = File.ReadAllBytes(p.A);
			string part = Path.Combine(p.Dir, "part.mpg");
			File.WriteAllBytes(part, new byte[a.Length + 1000]);
			int offset = ((a.Length + 1000) / 65536 - 1) * 65536;
			Assert.True(offset > 0);
			P2PComm r = Connect();
			Assert.Equal(0, r.GetFile("me", p.A, part));
			r.Close();
			byte[] got = File.ReadAllBytes(part);
			Assert.Equal(a.Length, got.Length);
			Assert.Equal(new byte[offset], got.Take(offset));
			Assert.Equal(a.Skip(offset), got.Skip(offset));
		}

		[Fact]
		public void PeerListErrorsLeaveTheListLockFree()
		{
			using (AppHost h = new AppHost())
			{
				Start s = h.Open();
				ConfigData config = Config(s);
				config.nickName = "me";
				config.isNetConnected = true;	// behind the refused login
				ReaderWriterLock sema = AppHost.Field<ReaderWriterLock>(s, "p2pSema4");
				DataTable online = AppHost.Field<DataTable>(s, "dtOnline");
				DataRow r = online.NewRow();
				r["ColNickName"] = "peer";
				r["ColIP"] = "127.0.0.1";
				r["ColIsOl"] = 0;	// offline: nothing is asked of it
				online.Rows.Add(r);

				// the peer's tab fails to build (a saved thumbnail setting out of range): shown, lock freed
				config.thumbFormatP2P = 99;
				s.SelectP2P("peer", true);
				Assert.Contains(h.Dialogs, d => d.Contains(":エラーしました。"));
				Assert.False(sema.IsWriterLockHeld);

				// the saved online list names a member outside the P2P folder: the refresh fails, lock freed
				r = online.NewRow();
				r["ColNickName"] = "..";
				r["ColIsOl"] = 0;
				online.Rows.Add(r);
				s.WriteOnlineFile();
				config.currentUploads = 1;
				Assert.ThrowsAny<Exception>(() => s.AccessOnline(true));
				Assert.False(sema.IsWriterLockHeld);
			}
		}

		[Fact]
		public void PublishedListShowsOnlyPublishedMoviesOnceSignedIn()
		{
			using (AppHost h = new AppHost())
			{
				p.NetOnFolder(h.Dir);
				Start s = h.Open();
				DataTable merge = AppHost.Field<DataTable>(s, "dtMerge");
				AppHost.Field<DataGrid>(s, "dgLocalFolder").Select(0);
				s.showMergeList();
				Assert.Equal(2, merge.Rows.Count);
				foreach (DataRow r in merge.Rows)	// not signed in: the upload check boxes are shown, disabled
				{
					CheckBox upload = AppHost.Field<CheckBox>((UcThumb)r["ColUcThumb"], "cbxUpload");
					Assert.True(upload.Visible && !upload.Enabled);
				}
				Config(s).isNetConnected = true;	// behind the refused login
				AppHost.Call(s, "btnUpList_Click", null, EventArgs.Empty);
				Assert.Single(merge.Rows);
				Assert.Equal(p.A, merge.Rows[0]["ColMovieFile"]);
				Assert.True(AppHost.Field<CheckBox>((UcThumb)merge.Rows[0]["ColUcThumb"], "cbxUpload").Enabled);
			}
		}

		[Fact]
		public void PeerTabDownloadsThumbnailsAndAMovieWithProgress()
		{
			using (AppHost h = new AppHost())
			{
				Environment.CurrentDirectory = p.Dir;	// a second program beside the peer, in its folder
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
				Assert.True(File.Exists(Path.Combine(p.Dir, "P2P", "peer", "ama-dnload.xml")));
				UcP2P tab = (UcP2P)AppHost.Field<TabControl>(s, "tcP2P").SelectedTab.Controls[0];
				DataTable list = AppHost.Field<DataTable>(tab, "dtList");
				Assert.Single(list.Rows);
				UcThumb row = (UcThumb)list.Rows[0]["ColUcThumb"];
				Assert.Equal(0, row.showMode);
				Assert.NotNull(AppHost.Field<PictureBox>(row, "pictureBox1").Image);

				row.btnCmd_Click(null, EventArgs.Empty);
				Assert.Equal("中止", row.btnCmd.Text);
				Assert.True(AppHost.Until(() => row.btnCmd.Text != "中止", 20000));
				Assert.Equal(File.ReadAllBytes(p.A), File.ReadAllBytes(Path.Combine(p.Dir, "P2P", "peer", "a.mpg")));
				ProgressBar bar = AppHost.Field<ProgressBar>(row, "pbAcq");
				Assert.Equal(new FileInfo(p.A).Length, bar.Maximum);
				Assert.Equal(bar.Maximum, bar.Value);
			}
		}
	}
}
