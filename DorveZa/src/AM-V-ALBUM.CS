using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Management;
using System.Xml.Serialization;
using System.Resources;

namespace DorveZa
{
	public class RM
	{
		public static ResourceManager l=null;
	}

	public class A_MV_ALBUM
	{
		static public string culture="";

		static public string albumFolder="ALBUM";
		static public string p2pFolder="P2P";
		static public string protocolVer="1";

		// DRIVE名を格納
		private static string oldDriveName=null;
		// DIR名を格納
		private static string oldDirName=null;
		// DISK名を格納
		private static string oldDiskname=null;
		// ドライブの作成時間を格納
		private static DateTime oldDirTm;

		public static Start startFrm;


		public static bool isSupportedExtension(string extension)
		{
			extension = extension.ToLower();
			if(
				extension == ".avi" ||
				extension == ".mpg" ||
				extension == ".mpeg" ||
				extension == ".mpe" ||
				extension == ".m1v" ||
				extension == ".m2v" ||
				extension == ".mpv2" ||
				extension == ".mp2v" ||
				extension == ".vob" ||
				extension == ".dat" ||
				extension == ".mp4" ||
				extension == ".wmv" ||
				extension == ".wmp" ||
				extension == ".wm" ||
				extension == ".asf"
				) return true;
				else return false;
		}


		public static int numDnQ=0;
		public static int maxFreeMgmtLimit=50;		//50
		public static int clientTimeout=10;			//10sec
		public static int olRefreshToNormal=300000;			//正常時300sec
		public static int olRefreshToAbnormal=3600000;		//異常時3600sec #0630
		public static AlbumList albumList=new AlbumList();

		public A_MV_ALBUM()
		{
		}

		public static string getAlbumFolder(string movieFile)
		{
			return getAlbumFolder(movieFile, false);
		}

		public static string getAlbumFolder(string filePath, bool isDirectory)
		{
			// アルバムフォルダのルートとパス（:以前ぶんも含む）を作る
			string rtn, albumFolderRoot;
			if(isDirectory)
				albumFolderRoot = filePath;
			else
				albumFolderRoot = Path.GetDirectoryName(filePath);
			string argument_diskname="";
			{
				{
					// disk名の取得
					int index=albumFolderRoot.IndexOf(":\\");
					if(index>0)
					{
						// ディスク名とパスに分ける
						argument_diskname=albumFolderRoot.Substring(0, index+1);
						albumFolderRoot=albumFolderRoot.Remove(0, index+2);

						// ディスクの作成時間を取得する。win98には対応していない
						DateTime dt;
						//#0825 ドライブが見えなくなると落ちるのでその対策
						try
						{
							dt=new DateTime(1985, 12, 31, 12, 13, 14);
							dt=Directory.GetCreationTime(argument_diskname+"\\");
						}
						catch
						{
							dt=new DateTime(1985, 1, 1, 12, 13, 14);
						}


						// 今回のドライブ名＋フォルダ名＋時間が前と等しければ、おなじドライブのディスク名だ
						if(oldDriveName!=argument_diskname || oldDirName!=albumFolderRoot || oldDirTm!=dt)
						{
							// 今回の値を記憶する
							oldDriveName=argument_diskname;
							oldDirName =albumFolderRoot;
							oldDirTm =dt;

							// ディスク名を取得する
							try
							{
								argument_diskname="win32_logicaldisk.deviceid=\""+argument_diskname+"\"";
								ManagementObject vdi=new ManagementObject(argument_diskname);
								vdi.Get();
								argument_diskname=(string)vdi["VolumeName"];
							}
							catch
							{
								argument_diskname="";
							}

							// 前後のスペースを除去する
							argument_diskname = argument_diskname.TrimStart(null);
							argument_diskname = argument_diskname.TrimEnd(null);

							// ディスク名を保存する
							oldDiskname=argument_diskname;
						}
						else
						{
							// ディスク名に記憶していた値をセット
							argument_diskname=oldDiskname;
						}
					}
				}

				//取得したディスク名にフォルダ名をつける
				if(argument_diskname == "")
				{
					rtn=albumFolder+Path.DirectorySeparatorChar+albumFolderRoot.TrimStart(Path.DirectorySeparatorChar);
				}
				else
				{
					rtn=albumFolder+@"\"+argument_diskname+@"\"+albumFolderRoot;
				}

			}
			return rtn;
		}


		public static string getDvdAlbumFolder(string folderName)
		{
			string rtn, pathDirectory;
			string argument_diskname="";

			pathDirectory=folderName;
			argument_diskname="";
			{
				// disk名の取得
				int index=pathDirectory.IndexOf(":\\");
				if(index>0)
				{
					// ディスク名とパスに分ける
					argument_diskname=pathDirectory.Substring(0, index+1);
					pathDirectory=pathDirectory.Remove(0, index+2);

					// ディスクの作成時間を取得する。win98には対応していない
					DateTime dt;
					//#0825 ドライブが見えなくなると落ちるのでその対策
					try
					{
						dt=new DateTime(1985, 12, 31, 12, 13, 14);
						dt=Directory.GetCreationTime(argument_diskname+"\\");
					}
					catch
					{
						dt=new DateTime(1985, 1, 1, 12, 13, 14);
					}

					// 今回のドライブ名＋フォルダ名＋時間が前と等しければ、おなじドライブのディスク名だ
					if(oldDriveName!=argument_diskname || oldDirName!=pathDirectory || oldDirTm!=dt)
					{
						// 今回の値を記憶する
						oldDriveName=argument_diskname;
						oldDirName =pathDirectory;
						oldDirTm =dt;

						// ディスク名を取得する
						argument_diskname="win32_logicaldisk.deviceid=\""+argument_diskname+"\"";
						ManagementObject vdi=new ManagementObject(argument_diskname);
						vdi.Get();
						argument_diskname=(string)vdi["VolumeName"];

						// ディスク名を保存する
						oldDiskname=argument_diskname;
					}
					else
					{
						// ディスク名に記憶していた値をセット
						argument_diskname=oldDiskname;
					}
				}
			}


			//取得したディスク名にフォルダ名をつける
			if(argument_diskname == "")
			{
				DateTime dt=Directory.GetCreationTime(folderName);
				string timeString=dt.ToString("yyMMdd-HHmmss");
				rtn=Path.Combine(albumFolder, "DVD_Video", timeString, pathDirectory.TrimStart(Path.DirectorySeparatorChar));
			}
			else
			{
				DateTime dt=Directory.GetCreationTime(folderName);
				string timeString=dt.ToString("yyMMdd-HHmmss");
				rtn=albumFolder+@"\DVD_Video\"+argument_diskname+@"-"+timeString+@"\"+pathDirectory;
			}
			return rtn;
		}

		public static string getDvdFolder(string movieFolder)
		{
			// 小文字で探し、見つけたフォルダは元の綴りで返す
			string lower=movieFolder.ToLower();
			if(lower.Length<=3 && File.Exists(lower+"video_ts\\video_ts.ifo"))
			{
				return lower+"video_ts";
			}
			else if(lower.IndexOf("video_ts")>0)
			{
				return movieFolder;
			}
			else return null;
		}


		private static string searchFileWithContent(string dirName, FileEval fe)
		{
			try
			{
				// 対象フォルダでハッシュチェック
				string[] filePaths = Directory.GetFiles(dirName, "*.*"); 
				foreach(string path in filePaths)
				{
					// ハッシュチェック
					Compare cmp=new Compare(null, null, startFrm);
					bool isHit=cmp.compHash(fe.movieFileSize, fe.hash, path);
					if(isHit)
					{
						Console.WriteLine("見つかった : {0}", path);
						return path;
					}
				}

				// ざっくりとindex
				string[] dirPaths = Directory.GetDirectories(dirName); 
				foreach(string dir in dirPaths)
				{
					filePaths = Directory.GetFiles(dir, "*.*"); 
					foreach(string path in filePaths)
					{
						// ハッシュチェック
						Compare cmp=new Compare(null, null, startFrm);
						bool isHit=cmp.compHash(fe.movieFileSize, fe.hash, path);
						if(isHit)
						{
							Console.WriteLine("見つかった : {0}", path);
							return path;
						}
					}
					
					// サブフォルダがあれば再帰的に検索を続ける
					string fn=searchFileWithContent(dir, fe);
					if(fn!=null) return fn;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
			}
			return null;
		}

		public static void findFolder(string albDirName, string targetFol, FileEval fe, Start startFrm, bool isCopy)
		{
			// 対象フォルダを検索
			string fn=null;
			if(fe.hash.Length==20)
				fn=searchFileWithContent(targetFol, fe);
			else
				startFrm.StatusPrint(2, RM.l.GetString("SB_SM_BADHASH")+Path.GetFileName(fe.movieFile));

			// サムネールが見つからなければ終わる
			if(fn==null)
			{
				startFrm.StatusPrint(2, RM.l.GetString("TH_SM_ERR_CANT_FIND_FILE")+Path.GetFileName(fe.movieFile));
				return;
			}

			// もし、移動後がもとと同じならば終わる
			if(fe.movieFile==fn)
			{
				startFrm.StatusPrint(2, RM.l.GetString("TH_SM_ERR_SAME")+Path.GetFileName(fe.movieFile));
				return;
			}

			// 移動する
			try
			{
				// 操作するアルバムフォルダ名を取得
				string dirName=getAlbumFolder(fn);

				// ディレクトリを作成する
				Directory.CreateDirectory(dirName);

				// サムネールファイルを移動する
				for(int j=0;j<fe.nImgs;j++)
				{
					string fromjpg = Path.Combine(albDirName, Path.GetFileNameWithoutExtension(fe.movieFile)+j.ToString("D2")+".jpg");
					string tojpg = Path.Combine(dirName, Path.GetFileNameWithoutExtension(fn)+j.ToString("D2")+".jpg");
					if(isCopy)
					{
						File.Copy(fromjpg, tojpg);
					}
					else
					{
						File.Move(fromjpg, tojpg);
					}
				}

				// 改ファイル情報ファイルを削除して新しく作る
				string fromPath=Path.Combine(albDirName, Path.GetFileNameWithoutExtension(fe.movieFile) + ".xml");
				if(!isCopy) File.Delete(fromPath);
				fe.movieFile=fn;
				string to=Path.Combine(dirName, Path.GetFileNameWithoutExtension(fn) + ".xml");
				FileEval.WriteFileEval(to, fe);
			}
			catch(Exception e)
			{
				startFrm.StatusPrint(2, RM.l.GetString("TH_SM_ERR_CANT_MOVE")+e.Message+Path.GetFileName(fe.movieFile));
			}
		}
	}

	/// <summary>
	/// ユーザ設定情報
	/// </summary>
	public class ConfigData
	{
		public bool isFree=true;		// フリー版ならtrue
		public bool isRegisted=false;	// 登録されていればtrue
		public int isNet=-1;			// 1ならP2P管理可能
		public bool isNetConnected=false;	// P2P実行中か否か
		public int currentFiles=0;		// 何個のファイルを管理してるか
		public int currentUploads=0;	// 何個のファイルを資源にしているか
		public string nickName="";
		public string myInetAddr;
		public string registeredPass="";
		public string registKey="";
		public string swVer="999";
		public string lcsSvrCgi="";
		public string initialHomeUrl="";
		public string myProfile="";
		public int StartX=0;
		public int StartY=0;
		public int StartW=872;
		public int StartH=768;
		public int WMCtrlX=0;
		public int WMCtrlY=0;
		public int WMCtrlW=840;
		public int WMCtrlH=752;
		public int WMCtrlSepX=0;
		public int WMCtrlSepY=0;
		public int WMCtrlSepW=840;
		public int WMCtrlSepH=144;
		public int ImgViewX=0;
		public int ImgViewY=0;
		public int ImgViewW=688;
		public int ImgViewH=504;
		public int CaptImgX=0;
		public int CaptImgY=0;
		public int CaptImgW=872;
		public int CaptImgH=768;
		public int SelImgX=0;
		public int SelImgY=0;
		public int captTimeout=12000;
		public int thumbFormat=1;
		public bool isSeparateWmp=false;
		public bool doShowUnreg=true;
		public int numInList=10;
		public int sortType=1;
		public int sortTypeP2P=1;
		public int thumbFormatP2P=1;
		public int numMaxUp=8;
		public int numCurUp=0;
		public bool isAutoDnload=true;
		public int volume=-600;
		public bool isWMCtrlTop=true;
		public int pnlTopH=-1;
		public int pnlLocalFolderH=-1;
		public int pnlOnlineH=-1;
		public string chgFrom1="E:\\";
		public string chgTo1="F:\\";
		public string chgFrom2="G:\\MyMpeg";
		public string chgTo2="\\\\host\\MyMpeg";
		public string chgFrom3="";
		public string chgTo3="";
		public string curentAlbum="ALBUM-001";
		public bool showCaptWindow=true;
		public bool searchRecursive=true;
		public bool autoPlayNext=true;
		public int numForOpLimit=30;
		public int dirNameWidth=450;
		public int nFilesWidth=35;

		public void resetSetting()
		{
			// アプリケーション名から、フリー版P2P版か否かを決める
			if(Path.GetFileName(Application.ExecutablePath).ToLower().StartsWith("dorvezap2p"))
				isFree=true;
			else
				isFree=false;

			// どの場合も、起動した場合はレジストはされていない
			isRegisted=false;

			// どの場合も、最初はネットが使えていない
			isNetConnected=false;

			// どの場合もファイルアップロード中数は0
			currentFiles=0;
			currentUploads=0;

			// LCSのサーバCGI場所
			lcsSvrCgi="http://lcs.example/cgi-bin/";
			initialHomeUrl="http://home.example/";

			// どの場合も、ダウンロード数は0
			numCurUp=0;
			
			// swVerを比較するため保存
			string oldver=swVer;

			// プロトコルバージョンとアプリバージョンが合っていない場合は、強制的に変更する
			if(RM.l.GetString("LANG")=="JP")
				swVer="660";	// 同パケット同士の通信を行わせない処理をするためのバージョン(660)
			else
				swVer="661";	// 同パケット同士の通信を行わせない処理をするためのバージョン(660)

			// 新しいバージョンのアプリを起動したとき、すなわち、swVerのほうがバージョン
			// が大きい場合は、リストするファイル数を制限する
			if(System.Convert.ToInt32(swVer)>System.Convert.ToInt32(oldver))
				numForOpLimit=30;
			
			// リストのインデックス番号で指定しているので、好きな数に変更できない！
			if(numForOpLimit>30) numForOpLimit=6;
		}

		public int limitValue(bool needMsg)
		{
			// フリー版は、ハードコーディングしているので、数値を変更したければ再コンパイルが必要！
			if(!isFree && !isRegisted)
			{
				if(needMsg)
				{
					MessageBox.Show(RM.l.GetString("LOGIN_LICENSE_LIMIT_DETAILMSG_PRE")+A_MV_ALBUM.maxFreeMgmtLimit+RM.l.GetString("LOGIN_LICENSE_LIMIT_DETAILMSG_POST"), null, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				return A_MV_ALBUM.maxFreeMgmtLimit;
			}

			// アップロード数をフリー版は、ハードコーディングしているので、数値を変更したければ再コンパイルが必要！
			if(isFree && !isRegisted)
			{
				if(isNetConnected)
				{
					if(needMsg)
					{
						MessageBox.Show("フリー版であるP2P交換モードでは、先頭から数え、公開ファイル数の3倍のファイルか"+A_MV_ALBUM.maxFreeMgmtLimit+"ファイルかのどちらか多いファイルを含むフォルダまでしかの登録・表示できません。\r\n公開ファイルを多くするか、『選択フォルダ削除』などで管理ファイルを減らして下さい。\r\n最悪、全削除はアプリフォルダ内の『ALBUM-001』フォルダを削除し再起動します。\r\nフル機能版ではこの制限はありません。", null, MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					int retInt=3*currentUploads;
					if(retInt<A_MV_ALBUM.maxFreeMgmtLimit)
						return A_MV_ALBUM.maxFreeMgmtLimit;
					else
						return retInt;
				}
				else
				{
					if(needMsg)
					{
						MessageBox.Show("P2P交換モードのフリー版で、ネット接続がされていないと先頭から"+A_MV_ALBUM.maxFreeMgmtLimit+"ファイルを含むフォルダまでしかの登録・表示できません。\r\n再起動後、ネット接続しログインするか、『選択フォルダ削除』などで管理ファイルを減らして下さい。\r\n最悪、全削除はアプリフォルダ内の『ALBUM-001』フォルダを削除し再起動します。\r\nフル機能版ではこの制限はありません。", null, MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					return A_MV_ALBUM.maxFreeMgmtLimit;
				}
			}
			else return 999999;
		}

		public int numFilesToBeDisplayed
		{
			get
			{
				return limitValue(false);
			}
		}

		public visibleMode netCtrl
		{
			get
			{
				// フリー版は常に表示
				if(isFree) return visibleMode.Normal;

				// バージョンが古ければP2P機能はすべて不可視
				if(System.Convert.ToInt32(swVer)<200) return visibleMode.Invisible;
			
				// ネット環境が構築できない場合は不可視
				if(isNet==-1) return visibleMode.Invisible;

				// ネット環境が構築できていれば、正常時
				if(isNetConnected) return visibleMode.Normal;

				// ネット情報はあるが、バインドしていなければ灰だし
				return visibleMode.Disabled;
			}
		}

		public bool isNetAccess
		{
			get
			{
				if(isNet==1) return true;
				return false;
			}
		}
	}

	/// <summary>
	/// キャプチャー画像の情報評価クラス
	/// </summary>
	public class CaptureImgEval
	{
		public int pos;
		public int sec;
	}

	/// <summary>
	/// movファイルそれぞれの設定情報評価クラス
	/// </summary>
	public class FileEval
	{
		public string movieFile="";
		// 計算量軽減用にファイルサイズを意味するファイル名
		public long movieFileSize=0;

		public int movieFileSec = -1;

		// ファイルに対して星いくつか？（-1:未レベル付け、0〜3:レベル値）
		public int level = -1;

		// ファイルにつけるコメント
		public string comment = "";

		// ファイルのHash値
		public string hash = "";

		public bool upload=false;

		public int nImgs=0;
		
		public CaptureImgEval[] img=new CaptureImgEval[8];

		public FileEval()
		{
			for(int i=0;i<img.Length;i++)
			{
				img[i]=new CaptureImgEval();
			}
		}

		public static bool WriteFileEval(string xmlPath, FileEval fe)
		{
			StreamWriter sr=null;

			try
			{
				XmlSerializer serializer = new XmlSerializer (typeof (FileEval));
			
				//書き込むファイルを開く（UTF-8 BOM無し）
				sr = new StreamWriter(xmlPath);
				serializer.Serialize(sr, fe);
			
				//閉じる
				sr.Close();
				
				return true;
			}
			catch (Exception e)
			{
				MessageBox.Show(e.ToString()+":設定ファイルの書き込みが出来ませんので終了します。", null, MessageBoxButtons.OK, MessageBoxIcon.Error);

				if(sr!=null) sr.Close();
				File.Delete(xmlPath);

				return false;
			}
		}

		public static FileEval ReadFileEval(string xmlPath)
		{
			if(!File.Exists(xmlPath)) return null;
			FileStream fs=null;

			FileEval fe=new FileEval();

			try
			{
				XmlSerializer serializer = new XmlSerializer (typeof (FileEval));
			
				//読み込むファイルを開く
				fs=new FileStream(xmlPath, FileMode.Open, FileAccess.Read);
				fe=(FileEval)serializer.Deserialize(fs);
			
				//閉じる
				fs.Close();
				return fe;
			}
			catch(Exception e)
			{
				MessageBox.Show(e.ToString()+":設定ファイルの読み込みが出来ません。", null, MessageBoxButtons.OK, MessageBoxIcon.Error);
				if(fs!=null) fs.Close();
				return null;
			}
		}
	}

	/// <summary>
	/// startエントリに対するチェックパラメータ
	/// </summary>
	public class startCheckParam
	{
		public string movieFile;
		public ConfigData config;
		public Start st;
	}

	/// <summary>
	/// startエントリに対する取得パラメータ
	/// </summary>
	public class startAcqParam
	{
		public string nickName;
		public string movieFile;
		public string localFile;
		public long movieFileSize;
		public UcThumb ucTh;
	}

	/// <summary>
	/// upload許可数を増加した時の戻り値
	/// </summary>
	public class addNumUpReturn
	{
		// 0～n: アップロード可能
		// -1   : 実アップロード数の不正
		// -2   : アップロード数が出放題
		// -3   : ダウンロードリクエストしてるが放映間してない
		// -5   : フリー版でアップロード数をヒットしている
		public int permitUpload=-1;	// >=0だといいよ
	}
}
