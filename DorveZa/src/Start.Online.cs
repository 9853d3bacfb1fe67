/*
 * Keeps the P2P member table dtOnline and the album, merge-list and P2P tab controls in step.
 * AccessOnline runs under the p2pSema4 writer lock and follows a fixed order: reload the saved
 * list, RefreshOnlineList sets each member's ColIsOl to 1 or 2 from the downloaded list,
 * AccessOnlineSub queries the server and adds 10 or sets 20/30, the list is written back, and the
 * selection is restored. SelectP2P probes a member on port 6310, fetches its upload list into a
 * per-member folder under p2pFolder and opens a tab with a UcP2P. addNumUpload and doPermitUpload
 * decide whether a peer may download a file and count the active transfers. The timer handlers
 * repeat the refresh.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Data;
using System.Net;
using System.Web;
using System.Management;


namespace DorveZa
{
	/// <summary>
	/// メインフォームのクラス
	/// EventHandlerを使った基本的な作りが得られます
	/// </summary>
	public partial class Start : Form
	{
		//////////////////////////////////////////////////////
		//オンラインスレッドにてオンラインにアクセスする
		private void AccessOnlineSub(bool doUpdateList){
			// Builds the query, reads the reply line by line and collects member records. Only
			// when the reply code is 0 and doUpdateList is set does it merge those records into
			// dtOnline.
			string			queryUrl="";
			string			limitVal="";
			System.Net.WebResponse objResponse = null;
			int				err=-999;
			System.Collections.ArrayList	lines=new System.Collections.ArrayList();
			Encoding		enc;
			string			userId;
			string			userProfile;
			int				remainDL;

			//クエリＵＲＬ作成
			enc = System.Text.Encoding.GetEncoding("shift-jis");
			// The nickname and profile are URL-encoded as Shift-JIS so the CGI receives them in
			// that encoding.
			userId=HttpUtility.UrlEncode( config.nickName, enc);
			userProfile=HttpUtility.UrlEncode( config.myProfile, enc);
			// Remaining upload slots; for example, a maximum of 3 with 1 in use sends numdl=2.
			remainDL=config.numMaxUp - config.numCurUp;
			queryUrl=config.lcsSvrCgi 
				+ "ama-online.cgi?id="+ userId
				+ "&nt=" + config.currentUploads
				+ "&lcs=" + this.chksumUpload("ama-upload.xml")
				+ "&cmnt=" + userProfile
				+ "&numdl=" + remainDL;
			try{
				DebugPrint( "AccessOnline-URL:" + queryUrl );
				System.Console.WriteLine("AccessOnline-URL:{0}", queryUrl );
			
				//問い合わせ用のHttpWebRequestを作成
				System.Net.WebRequest objRequest = System.Net.WebRequest.Create(queryUrl);
			
				//サーバーからの応答を受信するためのWebResponseを取得
				objResponse = objRequest.GetResponse();
				//WebResponseから出力ストリームを取得して、Encodingを指定して読み込む
				System.IO.Stream srcstrm = objResponse.GetResponseStream();
				//HTMLのCharsetで指定されるshift-jisを調べる
				enc = System.Text.Encoding.GetEncoding("shift-jis");
				System.IO.StreamReader objStreamReader = new System.IO.StreamReader(srcstrm, enc);

				bool flgStart=false;
				// Reads until the stream is exhausted.
				while(objStreamReader.Peek() > -1) {
					string	line=objStreamReader.ReadLine();
					DebugPrint( "AccessOnline-Resp:" + line );
					System.Console.WriteLine("AccessOnline-Resp:{0}", line );
					// A "VP-REP=n" line opens a block with code n and "VP-END" closes it. In a
					// code-0 block each line is a backslash-separated member record, and in a
					// code-2 block the line is the server's limit value.
					if( line.StartsWith("VP-REP=0")){
						flgStart=true;
						err=0;
					}else if( line.StartsWith("VP-REP=1")){
						flgStart=true;
						err=1;
					}else if( line.StartsWith("VP-REP=2")){
						flgStart=true;
						err=2;
					}else if( line.StartsWith("VP-END")){
						flgStart=false;
					}else if( flgStart ){
						if( err==0 ){
							string[] items=line.Split('\\');
							// A record is kept only if it has at least eight fields and its
							// nickname resolves to a direct child folder of p2pFolder.
							if( doUpdateList && items.Length >= 8 && isInsideP2pFolder(items[0]) ){
								lines.Add( line );
							}
						}else if( err==2 ){
							limitVal = line;
						}
					}
				}
				// The result code also sets the refresh timer: the normal interval on success, the
				// abnormal interval when the user limit is exceeded.
				if( err==0 ){
					tmrRfrshOl.Interval=A_MV_ALBUM.olRefreshToNormal;
				}
				if( err==1 ){
					this.StatusPrint(2,"パラメータエラー。");
				}
				if( err==2 ){
					this.StatusPrint(2,"エラー。現在接続しているユーザ数が制限を越えましたので、しばらくしてからアクセスして下さい。制限値=" + limitVal );
					tmrRfrshOl.Interval=A_MV_ALBUM.olRefreshToAbnormal;
				}
			}catch( Exception ){
				// Any failure sets code -1, so the merge below is skipped and the table keeps what
				// the earlier steps put in it.
				err=-1;
				this.StatusPrint(2,"エラー。要求された URL は、見つからないか、形式が正しくありませんでした");
				DebugPrint( "エラーURL:"+queryUrl );
				System.Console.WriteLine("エラーURL:"+queryUrl );
			}finally{
				if( objResponse!=null){
					objResponse.Close();
				}
			}
			
			//取得したデータから、オンラインリストを更新する
			if( err==0 ){
				if( doUpdateList ){
					// Records are keyed by nickname, so Rows.Find needs a primary key on dtOnline.
					// Field 1 is the IP, 2 the title count, 3 the list checksum, 4 the comment and
					// 6 the download count.
					foreach( string line in lines ){
						string[] items=line.Split('\\');
					
						object[] keys=new object[1];
						keys[0]=items[0];
						System.Console.WriteLine("count={0}",dtOnline.Rows.Count);
						DataRow dr=dtOnline.Rows.Find(keys);
						if( dr!=null ){
							string	chkFile=A_MV_ALBUM.p2pFolder + Path.DirectorySeparatorChar +  dr["ColNickName"] + Path.DirectorySeparatorChar + "ama-dnload.xml";
							// Compares the checksum of the member's locally saved list with the
							// checksum the server reports.
							int		localNo=chksumUpload(chkFile);
							int		remoteNo=Convert.ToInt32(items[3]);
							dr["ColNickName"]=items[0];
							dr["ColIP"]=items[1];
							dr["ColNumTitle"]=Convert.ToInt32(items[2]);
							dr["ColListCheckSum"]=Convert.ToInt32(items[3]);
							dr["CoOlComment"]=items[4] + "," + localNo;
							// Adding 10 to the 1 or 2 set by RefreshOnlineList gives 11 or 12. A
							// checksum mismatch gives 20, and a member not yet in the table gets
							// 30.
							if( localNo == remoteNo ){
								dr["ColIsOl"]=(int)dr["ColIsOl"]+10;	//10:完全,0:エラー,1:未完,2:完了
							}else{
								dr["ColIsOl"]=20;						// 10:完全,0:エラー,1:未完,2:完了
							}
							dr["ColNumDl"]=Convert.ToInt32(items[6]);
							// For example, field 5 = 7200 and field 7 = 3600 give 60 minutes.
							dr["ColAliveMin"]=(Convert.ToInt32(items[5])-Convert.ToInt32(items[7]))/60;
						}else{
							DataRow r=dtOnline.NewRow();
							r["ColNickName"]=items[0];
							r["ColIP"]=items[1];
							r["ColNumTitle"]=Convert.ToInt32(items[2]);
							r["ColListCheckSum"]=Convert.ToInt32(items[3]);
							r["CoOlComment"]=items[4];
							r["ColIsOl"]=30;
							r["ColNumDl"]=Convert.ToInt32(items[6]);
							r["ColAliveMin"]=(Convert.ToInt32(items[5])-Convert.ToInt32(items[7]))/60;
							dtOnline.Rows.Add(r);
						}
						// Runs once for every merged record and relabels all rows each time. A
						// code outside the known set gets "(Err)" appended to its existing text.
						for(int i=0;i<dtOnline.Rows.Count;i++){
							int ol=(int)dtOnline.Rows[i]["ColIsOl"];
							if( ol==0 ){
								dtOnline.Rows[i]["ColStatus"]	= "0(Err)";
							}else if( ol==1 ){
								dtOnline.Rows[i]["ColStatus"]	= "Offline（未完）";
							}else if( ol==2 ){
								dtOnline.Rows[i]["ColStatus"]	= "Offline（完）";
							}else if( ol==11 ){
								dtOnline.Rows[i]["ColStatus"]	= "未完";
							}else if( ol==12 ){
								dtOnline.Rows[i]["ColStatus"]	= "済";
							}else if( ol==20 ){
								dtOnline.Rows[i]["ColStatus"]	= "Up!";
							}else if( ol==30 ){
								dtOnline.Rows[i]["ColStatus"]	= "New!";
							}else{
								dtOnline.Rows[i]["ColStatus"]	= (string)dtOnline.Rows[i]["ColStatus"] + "(Err)";
							}
						}
						
					}
				}
			}
		}

		//メンバー名のフォルダがP2Pフォルダ直下に収まるか
		private bool isInsideP2pFolder(string nickName){
			// Accepts only a name that resolves to a direct child of p2pFolder. "bob" passes,
			// while "..\x", "a\b" and "" all fail. A path that GetFullPath rejects also returns
			// false.
			try{
				string baseDir=Path.GetFullPath(A_MV_ALBUM.p2pFolder + Path.DirectorySeparatorChar);
				string dir=Path.GetFullPath(A_MV_ALBUM.p2pFolder + Path.DirectorySeparatorChar + nickName);
				return dir.Length > baseDir.Length
					&& dir.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase)
					&& dir.IndexOf(Path.DirectorySeparatorChar, baseDir.Length) < 0;
			}catch( Exception ){
				return false;
			}
		}

		//ファイルが作業フォルダのアルバムフォルダ(ALBUM*)内に収まるか
		public static bool isInsideAlbumFolder(string fname){
			try{
				// This is a prefix comparison against the full path of "ALBUM" in the current
				// directory, so "ALBUM1\a.avi" and "ALBUM2\b.avi" both pass. The comparison is
				// ordinal and case-sensitive.
				return Path.GetFullPath(fname).StartsWith(Path.GetFullPath("ALBUM"), StringComparison.Ordinal);
			}catch( Exception ){
				return false;
			}
		}

		//Uploadを許可しているか
		private bool doPermitUpload(string fname){
			//ネット公開要求は、常に受諾
			if( fname=="ama-upload.xml" ) return true;

			//アルバムフォルダ内のファイルのダウンロードは常に受諾
			if( fname.StartsWith("ALBUM") && isInsideAlbumFolder(fname) ) return true;

			//現在公開中のファイルかチェック
			foreach( DataRow dr in uUpload.dtFile.Rows ){
				// Requires an exact, case-sensitive match with a file currently listed for
				// publication.
				if( fname==(string)dr["ColMovieFile"] ){
					return true;
				}
			}
			return false;
		}

		////////////////////////////////////////////////////////
		//Upload/Download制限1上下にて表示する為
		public void dispQueueStatus(){
			lblQStatus.Text="Upload最大制限数=" + config.numMaxUp
							+ "、現在の状態(公開数=" + config.currentUploads.ToString() + ", Upload数=" 
							+ config.numCurUp +", Dnload許可数=" + (config.numCurUp+1) + ", Dnload数=" + A_MV_ALBUM.numDnQ + ")";
		}

		////////////////////////////////////////////////////////
		//Upload/Download制限1上下にて表示する為
		public addNumUpReturn addNumUpload(int val,string nick,string fname ){
			// permitUpload is 0 when the file is published, -1 when it is not (also when val is
			// negative), and -2 when no slots remain, which overrides 0. val of 1 or -1 then
			// adjusts numCurUp whatever the permission result was.
			addNumUpReturn result=new addNumUpReturn();
			result.permitUpload=-1;
			if( val>=0 ){
				//この提示ファイルが公開対象か
				if( doPermitUpload(fname) ){
					result.permitUpload=0;
				}else{
					result.permitUpload=-1;
				}
				//提示数がUpload制限数以内か
				if( (config.numMaxUp - config.numCurUp) <= 0 ){
					result.permitUpload=-2;
				}
			}
			if( val!= 0 ){
				config.numCurUp += val;
				this.dispQueueStatus();
			}
			
			if( val == 1){
				this.StatusPrint(1,"'"+ nick + "'がダウンロードを開始：" + fname );
			}
			if( val == -1 ){
				this.StatusPrint(1,"'"+ nick + "'がダウンロードを終了：" + fname );
			}
		
			return result;
			
		}
		///////////////////////////////////////////////////////
		//オンラインのもので陳腐化しているファイルを削除
		private void RefreshOnlineList(){
			// Rebuilds each member's state from its saved ama-dnload.xml. A row whose file cannot
			// be read is removed, and i is decremented so the row shifted into that index is not
			// skipped.
			for(int i=0;i<dtOnline.Rows.Count;i++){
				UcDirList	wUdl=new UcDirList();
				wUdl.startFrm=this;
				string	chkFile=A_MV_ALBUM.p2pFolder + Path.DirectorySeparatorChar +  dtOnline.Rows[i]["ColNickName"] + Path.DirectorySeparatorChar + "ama-dnload.xml";
				bool chk=wUdl.ReadFile(chkFile);
				if( !chk ){
					dtOnline.Rows.RemoveAt(i);
					i--;
					continue;
				}
				if( wUdl.CheckPerfectAsP2P(chkFile) ){
					dtOnline.Rows[i]["ColIsOl"]=2;
				}else{
					dtOnline.Rows[i]["ColIsOl"]=1;
				}
				// Caches the parsed list so SelectP2P can reuse it without reading the file again.
				dtOnline.Rows[i]["ColUcDirList"]=wUdl;
			}
			this.dispQueueStatus();
		}
		
		///////////////////////////////////////////////////////
		//可能なオンラインメンバーをすべて選択する
		public void SelectEachP2pWhichIsNotDownloading(){
			// Opens or reopens a tab for every other member whose list changed (20) or is new
			// (30). Tabs with queued downloads are left as they are.
			for(int i=0;i<dtOnline.Rows.Count;i++){
				string			nickName=(string)dtOnline.Rows[i]["ColNickName"];
				if( nickName==this.config.nickName ) continue;
				if( (int)dtOnline.Rows[i]["ColIsOl"]==20 || (int)dtOnline.Rows[i]["ColIsOl"]==30 ){
					bool	isOnList=false;
					foreach( TabPage tp in tcP2P.TabPages ){
						if (tp.Text == nickName ){
							isOnList=true;
							// Must come before delP2PTab, which removes whichever tab is selected.
							tcP2P.SelectedTab = tp;
							UcP2P wUcP2P=(UcP2P)tp.Controls[0];
							if(wUcP2P.numDnQInP2P!=0 ){
								break;
							}else{
								delP2PTab();
								this.SelectP2P(nickName, false);
								break;
							}
						}
					}
					if( !isOnList ){
						this.SelectP2P(nickName, false);
					}
				}
			}
		}
		
		////////////////////////////////////////////////////
		//オンラインスレッドにしなくて良い部分用
		public void AccessOnline(bool doUpdateList){
			// Nothing is queried unless at least one file is published. Otherwise the timer
			// switches to the abnormal interval.
			if( config.currentUploads > 0 ){
				tmrRfrshOl.Interval=A_MV_ALBUM.olRefreshToNormal;
			}else{
				this.StatusPrint(2,"動画ファイルをネット公開しないと、P2P交換メンバーリストは参照できません。動画ファイルをアルバム登録し、ネット公開してください。");
				tmrRfrshOl.Interval=A_MV_ALBUM.olRefreshToAbnormal;
				return;
			}
			
			// A timeout of -1 waits without limit, so the table is not rebuilt while SelectP2P's
			// list update holds the lock.
			this.p2pSema4.AcquireWriterLock(-1); 
			try{
				//選択内容保存
				string nickName="";
				// Column 3 of the grid holds the nickname, which is used to restore the selection
				// after the table is rebuilt.
				for(int i=0;i<dtOnline.Rows.Count;i++){
					if( this.dgOnline.IsSelected(i) ){
						nickName=(string)dgOnline[i,3];
						break;
					}
				}
				//リストをクリアし結果を入れる
				///////////////////
				dtOnline.Clear();
				if( doUpdateList ){
					ReadOnlineFile();
				}
			
				///////////////////
				this.RefreshOnlineList();
			
				this.AccessOnlineSub(doUpdateList);

				if( doUpdateList ){
					this.WriteOnlineFile();
				}
			
				//再選択
				for(int i=0;i<dtOnline.Rows.Count;i++){
					if( nickName == (string)dgOnline[i,3] ){
						this.dgOnline.Select(i);
						break;
					}
				}
			}finally{
				this.p2pSema4.ReleaseWriterLock(); 
			}

		}

		//////////////////////////////////////////////////////////////////////
		private void tmrRfrshOl_Elapsed(object sender, System.Timers.ElapsedEventArgs e) {
			// Refreshes and saves the list on each System.Timers tick.
			this.AccessOnline( true );
		}
		private void cbAlbum_SelectedIndexChanged(object sender, System.EventArgs e) {
			//ネット公開中は要確認(変わっては困るため)
			if( config.netCtrl==visibleMode.Normal
					&& A_MV_ALBUM.albumFolder != (string)cbAlbum.SelectedItem ){
				if( MessageBox.Show(
					"アルバムを変更すると、自分の公開ファイルが変更されるほか、ネット交換相手が現アルバムの画像にアクセスできなくなります。実行しますか？",
					"警告", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2)
							== DialogResult.No ){
					//再選択
					cbAlbum.SelectedItem=A_MV_ALBUM.albumFolder;
					return;
				}
			}
			tbDrag.Clear();
			clearDirList();
			A_MV_ALBUM.albumList.SelectAlbum( cbAlbum.SelectedIndex );
			this.refreshFolders(0);

		}

		private void btnAlbum_Click(object sender, System.EventArgs e) {
			if( config.isRegisted==false){
				this.StatusPrint(2,RM.l.GetString("MSG_FUNC_LIMIT"),true);
				return;
			}
			clearDirList();
			AddAlbum ad=new AddAlbum();
			DialogResult result=ad.ShowDialog( this);
			if( result==DialogResult.OK ){
				// The handler is detached only while the data source is replaced, so rebinding
				// does not run the album-change flow.
				cbAlbum.SelectedIndexChanged -= new System.EventHandler(cbAlbum_SelectedIndexChanged);
				cbAlbum.DataSource=A_MV_ALBUM.albumList.albumFolder;
				cbAlbum.SelectedIndexChanged += new System.EventHandler(cbAlbum_SelectedIndexChanged);
				cbAlbum.SelectedItem=ad.selectedFolder;
				A_MV_ALBUM.albumList.SelectAlbum( cbAlbum.SelectedIndex );

			}
		}
		/// <summary>
		/// Takes focus on hover so that keyboard input goes to the control under the pointer. The
		/// handlers for the other two controls do the same.
		/// </summary>
		private void dgLocalFolder_MouseEnter(object sender, System.EventArgs e) {
			this.dgLocalFolder.Focus();
		}

		private void dgOnline_MouseEnter(object sender, System.EventArgs e) {
			this.dgOnline.Focus();
		}

		private void tbDrag_MouseEnter(object sender, System.EventArgs e) {
			this.tbDrag.Focus();
		}

		//一括登録ボタン
		private void btnCaptAll_Click(object sender, System.EventArgs e) {
			// Batch-registers unregistered files for the selected folders after a confirmation. It
			// forces unregistered files to be shown, a page size of 5 and sort index 1, and
			// restores the page size and sort afterwards.
			int selected=0;
			for(int i =0;i<dtDirName.Rows.Count;i++){
				if( dgLocalFolder.IsSelected(i) ){
					selected++;
				}
			}
			if(selected==0){
				this.StatusPrint(2,RM.l.GetString("START_SM_NO_MULTI_FOL"));
				return;
			}
			if( MessageBox.Show(
				RM.l.GetString("START_CAPTALLMSG")
				+ RM.l.GetString("START_SM_Q_EXEC"), RM.l.GetString("MSGBOX_TITLEBAR_WARN"),
				MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.No ){
				return;
			}
			if( cbxShowUnreg.Checked==false ){
				MessageBox.Show( RM.l.GetString("START_SM_ON_SHOW_UNREG"),
								RM.l.GetString("MSGBOX_TITLEBAR_WARN"),
								MessageBoxButtons.OK,MessageBoxIcon.Warning );
				cbxShowUnreg.Checked=true;
			}
			
			//リスト表示1ページ行数を5行に変更(5個以外ははじかれる)
			int numInList=config.numInList;
			config.numInList=5;
			//ソートタイプ変更
			int	sortType=cbSort.SelectedIndex;
			if(cbSort.SelectedIndex!=1){
				cbSort.SelectedIndex=1;
			}
			this.Refresh();
			
			int captCount=0;
			for(int i=0;i<dtMergeView.Count; i++){
				//制限チェック
				int  countCapt=currentRegFiles;
				if( config.showCaptWindow ){
					countCapt += captCount;
				}
				if( countCapt >= config.limitValue(false) ){
					// Passing true makes limitValue show the limit in a message box, and the loop
					// stops.
					config.limitValue(true);	//MessageBoxで制限値表示
					break;
				}
				
				FileEval	fEval=(FileEval)dtMergeView[i]["ColFileEval"];
				// A movieFileSec of -1 marks a file not yet registered.
				if( fEval.movieFileSec == -1 ){
					System.Console.WriteLine("未登録画像:{0}",fEval.movieFile);
					if(File.Exists( fEval.movieFile ) ){
						RegFile	rf = new RegFile();
						rf.startFrm=this;
						rf.movieFile=fEval.movieFile;
						rf.config=config;
						bool chk=rf.startRegisterWithoutGui();
						if(chk) captCount++;
					}else{
						this.StatusPrint(2,RM.l.GetString("START_SM_CAT_FIND_FIL") + fEval.movieFile );
					}
					
					//別ウィンドウにしない場合(この場合、エラーを登録扱いにして、登録済を参照できないので別処理とする)
					if( config.showCaptWindow==false ){
						//行頭項目場所特定しリストから削除
						this.nStartInList=config.numInList * (i/config.numInList);
						for(int j=0;j<dtMerge.Rows.Count;j++){
							if( dtMerge.Rows[j]["ColMovieFile"] == dtMergeView[i]["ColMovieFile"] ){
								if( dtMergeView[i]["ColUcThumb"] != DBNull.Value ){
									UcThumb	wUcThumb=(UcThumb)dtMergeView[i]["ColUcThumb"];
									wUcThumb.MyEvent -= new System.EventHandler(ucThumb_MyEvent);
									wUcThumb.LevelChanged -= new LevelChangedEventHandler(ucThumb_LevelChanged);
									wUcThumb.CloseFiles();
									wUcThumb.Dispose();
								}
								dtMerge.Rows.RemoveAt(j);
								break;
							}
						}
						showMergeList( false );
						//次のファイルのアンマウント処理
						if( i<dtMergeView.Count && dtMergeView[i]["ColUcThumb"] != DBNull.Value ){
							//ここでの処理はキー用のフォーカスを行っているだけ
							UcThumb	wUcThumb=(UcThumb)dtMergeView[i]["ColUcThumb"];
							wUcThumb.pictureBox8.Focus();
						}
						//削除した行が(登録済として)再表示されない時は、次のファイルがこの位置に詰まる
						if( i>=dtMergeView.Count || (string)dtMergeView[i]["ColMovieFile"]!=fEval.movieFile ){
							i--;
						}
					}
					this.Refresh();
					
				}else{
					// A registered DVD entry ends the loop in both branches, after its folder is
					// looked up and registered, or when no folder is found.
					if( fEval.movieFile.StartsWith("DVD_Video-") ){
						string	fold=A_MV_ALBUM.getDvdFolder(Path.GetDirectoryName(fEval.movieFile).Substring("DVD_Video-yyMMdd-HHmmss-".Length));
						if( fold==null) break;
						this.registerDvd( fold );
						break;
					}else{
						this.StatusPrint(0,"ファイルは登録済です："+ fEval.movieFile);
					}
				}
			}
			cbSort.SelectedIndex=sortType;
			config.numInList=numInList;
			// Rebuilds the local list and merge view so they show what was registered.
			createLocalList(A_MV_ALBUM.albumFolder, uUpload);
			clearMergeList();
			showMergeList(false);
			
		}

		//////////////////////////////////////////////////////
		public void playFileInList(string path,int mode){

			// Mode 0 plays the previous file, mode 1 the next. At either end, or when path is not
			// in the view, only a message is shown.
			int newidx=-1;
			System.Console.WriteLine("path:{0}",path);
			for(int i=0;i<dtMergeView.Count; i++){
				if( path == (string)dtMergeView[i]["ColMovieFile"] ){
					if( mode == 0 ){	//prev
						if( 0 <= i-1 ){
							newidx=i-1;
						}
					}
					if( mode == 1 ){	//next
						if( i+1 < dtMergeView.Count ){
							newidx=i+1;
						}
					}
					break;
				}
			}
			if( newidx != -1 ){
				if( dtMergeView[newidx]["ColUcThumb"]==DBNull.Value ){
					// A row without a thumbnail control is on a page not yet built, so that page
					// is shown first. For example, index 12 with 5 per page starts the page at 10.
					nStartInList=(newidx/config.numInList)*config.numInList;
					this.showMergeList(false);
				}
				UcThumb	wUcThumb=(UcThumb)dtMergeView[newidx]["ColUcThumb"];

				// Scrolls to the row's place within its page. Index 12 with 5 per page is row 2,
				// so the offset is two thumbnail heights.
				this.pnlMerge.AutoScrollPosition=new Point( 0, (newidx % config.numInList) * wUcThumb.Size.Height );
				this.pnlMerge.Refresh();
				wUcThumb.playMovie();
			}else{
				this.StatusPrint(2,RM.l.GetString("START_SM_LIST_END"));
			}
				
		}


		//マージリスト表示
		private void dgLocalFolder_MouseUp_old(object sender, System.Windows.Forms.MouseEventArgs e) {
			//行をクリックしたかチェック
			DataGrid.HitTestInfo hti = dgLocalFolder.HitTest(e.X, e.Y);
			// Rebuilds the merge list only when the click lands on a row.
			if( hti.Row > -1 ){
				this.showMergeList();
			}
		}

		//////////////////////////////////////////////////////
		public void delP2PTab(){
			// Acts on the selected tab and expects its first control to be a UcP2P. The delete
			// button is disabled once no tabs remain.
			TabPage	tp=tcP2P.SelectedTab;
			tcP2P.Controls.Remove(tp);
			UcP2P	up=(UcP2P)tp.Controls[0];
			up.ClearList();
			tp.Dispose();
			if( tcP2P.Controls.Count==0){
				btnDelP2P.Enabled=false;
			}
		}

		//P2P削除ボタン
		private void btnDelP2P_Click(object sender, System.EventArgs e) {
			UcP2P	up=(UcP2P)tcP2P.SelectedTab.Controls[0];
			// While downloads are queued they are stopped first, and the tab is deleted later by
			// tmrCmd with the command "delp2p" after 500 ms.
			if( up.numDnQInP2P > 0 ){
				up.StopDownloading();
				//削除処理はDnload停止完了待ちとする。毎回のacessonlineに任せる手もあるが。
				tmrCmdType="delp2p";
				tmrCmd.Interval=500;
				tmrCmd.Start();
				return;
			}
			delP2PTab();
		}

		//オンライン更新ボタン
		private void btnOlRefresh_Click(object sender, System.EventArgs e) {
			AccessOnline(true);
		}
		private void cbxIsNet_CheckedChanged(object sender, System.EventArgs e) {
			// The nickname, profile and maximum-upload fields can be edited only while the
			// checkbox is ticked.
			tbNickName.Enabled=cbxIsNet.Checked;
			tbMyProfile.Enabled=cbxIsNet.Checked;
			nudMaxUp.Enabled=cbxIsNet.Checked;

		}
		////////////////////////////////////////////////////////
		//選択行の取得
		public System.Collections.ArrayList GetSelectedRows( DataGrid dg ){
			System.Collections.ArrayList selected=new System.Collections.ArrayList();
			// Reads the grid's bound DataView so the count matches the rows shown. Indices are
			// returned as boxed ints.
			CurrencyManager cm=(CurrencyManager)BindingContext[ dg.DataSource, dg.DataMember];
			DataView dv=(DataView)cm.List;
			for(int i=0;i<dv.Count;i++){
				if( dg.IsSelected(i) ){
					selected.Add(i);
				}
			}
			return selected;
		}
		//オンラインリストをダブルクリックと同じ機能
		//これはオンラインスレッドにして良い部分
		public void SelectP2P(string nickName,bool doUpdateList){
			//自分は不可
			if( nickName==this.config.nickName && isDebug==false ){
				this.StatusPrint(2,"自分自身を参照することは出来ません。");
				return;
			}

			//ＤＮＳうらない⇒接続行ってみる(この方が良い)
			bool		isOnline=false;
			object[] key=new object[1];
			key[0]=nickName;
			DataRow	dr=dtOnline.Rows.Find(key);
			
			if(dr!=null){
				// Uses a probe timeout two seconds shorter than the transfer timeout.
				int		timeout=A_MV_ALBUM.clientTimeout-2;
				this.StatusPrint(1,"P2Pメンバー`" + (string)dr["ColNickName"] + "`がオンラインかチェックしています。タイムアウトは" + timeout + "秒です。しばらくお待ちください。");
				// Only members marked 11, 20 or 30 are probed. Any other state is reported as
				// offline.
				if( (int)dr["ColIsOl"]==11 || (int)dr["ColIsOl"]==20 || (int)dr["ColIsOl"]==30 ){
					P2PComm	pCheck=new P2PComm();
					isOnline=pCheck.Connect((string)dr["ColIP"],6310,timeout);
					pCheck.CheckDest();
					pCheck.Close();
				}
				if( isOnline ){
					this.StatusPrint(0,"接続先は、オンラインです。");
				}else{
					this.StatusPrint(2,"接続先は、オフラインです。");
				}
				
				//アップロードファイルリストのコピー（オンラインの場合のみ）
				if( !isInsideP2pFolder((string)dr["ColNickName"]) ){
					this.StatusPrint(2,"P2Pメンバー名が不正です。");
					return;
				}
				string		destDnloadLst=A_MV_ALBUM.p2pFolder + Path.DirectorySeparatorChar +  dr["ColNickName"];
				Directory.CreateDirectory(destDnloadLst);
				destDnloadLst=Path.Combine(destDnloadLst, "ama-dnload.xml");
				if( isOnline ){
					// The list is downloaded again only for changed or new members. The old copy
					// is deleted first.
					if( (int)dr["ColIsOl"]==20 || (int)dr["ColIsOl"]==30 ){
						File.Delete(destDnloadLst);
						this.StatusPrint(0,"P2Pメンバー`"+ (string)dr["ColNickName"] + "`のアップロードファイルリストを取得します。");
						P2PComm	pGet=new P2PComm();
						pGet.Connect((string)dr["ColIP"],6310,A_MV_ALBUM.clientTimeout);
						pGet.GetFile(config.nickName,"ama-upload.xml",destDnloadLst);
						pGet.Close();
					}
				}
				
				//タブリストにあるなら選択のみ
				//実行中のものなら上書きしない
				foreach( TabPage tp in tcP2P.TabPages ){
					if (tp.Text == (string)dr["ColNickName"] ){
						tcP2P.SelectedTab = tp;
						UcP2P	curUcP2P=(UcP2P)tp.Controls[0];
						// A tab with queued downloads is only selected and left untouched. An idle
						// tab is removed and rebuilt.
						if(curUcP2P.numDnQInP2P!=0 ){
							return;
						}else{
							delP2PTab();
							break;
						}
					}
				}
				
				//新規にタブ作成(Tab&Control作成部分)
				UcP2P	wUcP2P=new UcP2P();
				{
					TabPage	tp=new TabPage();
					tp.Text=(string)dr["ColNickName"];
					tcP2P.Controls.Add( tp );
					tcP2P.SelectedTab = tp;
					btnDelP2P.Enabled=true;
					tp.Controls.Add(wUcP2P);
					wUcP2P.nickName=nickName;
					wUcP2P.ipAddr=(string)dr["ColIP"];
					wUcP2P.config=this.config;
					////uUdlじゃなく、オンラインリスト用のuUlcを使う
					if( dr["ColUcDirList"]!= DBNull.Value ){
						wUcP2P.olUdl=(UcDirList)dr["ColUcDirList"];
					}else{
						wUcP2P.olUdl=new UcDirList();
						wUcP2P.olUdl.startFrm=this;
						wUcP2P.olUdl.ReadFile(destDnloadLst);
					}


					wUcP2P.startFrm=this;
					wUcP2P.Dock = System.Windows.Forms.DockStyle.Fill ;
					//bug 自身のP2Pでクラッシュする可能性を考えて排他制御
					try{
						// Takes the same writer lock as AccessOnline. An error is shown in a
						// message box and the lock is always released.
						this.p2pSema4.AcquireWriterLock(-1); 
						wUcP2P.updateList(isOnline);
					}catch( Exception ex ){
						MessageBox.Show( ex.ToString() + ":エラーしました。", null, MessageBoxButtons.OK, MessageBoxIcon.Error );
					}finally{
						this.p2pSema4.ReleaseWriterLock();
					}
				}
			}
		}
		private void dgOnline_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
			DataGrid.HitTestInfo hti = dgOnline.HitTest(e.X, e.Y);
			// Reduces the selection to the clicked row, opens that member's tab and then refreshes
			// the list.
			if( hti.Row > -1 ){
				foreach( int i in GetSelectedRows( dgOnline ) ){
					dgOnline.UnSelect(i);
				}
				dgOnline.Select(hti.Row);
				
				//オンラインメンバーの可否
				string		nickName="";
				for(int i=0;i<dtOnline.Rows.Count;i++){
					if( this.dgOnline.IsSelected(i) ){
						nickName=(string)dgOnline[i,3];
						break;
					}
				}
				this.SelectP2P( nickName ,true);
				this.AccessOnline(true);
			}
			
		}
		private void cbxShowUnreg_CheckedChanged(object sender, System.EventArgs e) {
			refreshFolders(0);
		}
		
		private void cbSort_SelectedIndexChanged(object sender, System.EventArgs e) {
			showMergeList();
			this.pnlMerge.Focus();

		}

		private void btnPageUp_Click(object sender, System.EventArgs e) {
			// The page start is moved by one page size. No range is checked here.
			this.nStartInList += config.numInList;
			this.showMergeList(false);
		}

		private void btnPageDn_Click(object sender, System.EventArgs e) {
			this.nStartInList -= config.numInList;
			this.showMergeList(false);
		}
		
		////////////////////////////////////////////////////////
		//処理中をリストにF5リフレッシュを促す
		private void ucThumb_MyEvent(object sender, System.EventArgs e) {
			refreshFolders(0);
		}
		
		////////////////////////////////////////////////////////
		//検討用画像のレベルアップを反映
		private void ucThumb_LevelChanged(object sender, LevelEventArgs e) {
			// Finds the row by reference equality with the sending thumbnail and stores its new
			// level there.
			for(int i=0;i<dtMerge.Rows.Count;i++){
				if( dtMerge.Rows[i]["ColUcThumb"] != System.DBNull.Value ){
					UcThumb	wUcThumb=(UcThumb)dtMerge.Rows[i]["ColUcThumb"];
					if( wUcThumb==sender ){	//クラスの等価比較
						dtMerge.Rows[i]["ColLevel"]=e.lvl;
						return;
					}
				}
			}
		}

		
		////////////////////////////////////////////////////////
		//終了ボタン
		public void btnExit_Click(object sender, System.EventArgs e) {
			//終了処理
			this.Start_Closing(this,null);
			this.Close();
			Application.Exit();
		}

		private void tbComp_DragDrop(object sender, System.Windows.Forms.DragEventArgs e) {
			base.OnDragDrop(e);
			if(e.Data.GetDataPresent(DataFormats.FileDrop)){
				//１つのみの場合は１つ目のみ取得する場合
				string[] fileList = (string[])e.Data.GetData(DataFormats.FileDrop);
				// More than one dropped item is reported, but the first item is still used.
				if( fileList.Length > 1 ){
					this.StatusPrint(2,RM.l.GetString("START_SM_NO_MULTI"));
					MessageBox.Show(RM.l.GetString("START_SM_NO_MULTI"), null, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				if( !Directory.Exists( fileList[0] ) ){
					this.StatusPrint(2,RM.l.GetString("START_SM_ONLY_FOL"));
					MessageBox.Show(RM.l.GetString("START_SM_ONLY_FOL"), null, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				
				//dropした場所を取得する
				if( sender==tbComp1 ){
					tbComp1.Text=fileList[0];
				}else{
					tbComp2.Text=fileList[0];
				}
				
			}
		}

		private void tbComp_DragEnter(object sender, System.Windows.Forms.DragEventArgs e) {
			base.OnDragEnter(e);
			// Accepts any drag that carries files, and DragDrop then checks that the item is a
			// folder.
			if(e.Data.GetDataPresent(DataFormats.FileDrop)){
				e.Effect = DragDropEffects.All;
			}
		}

		private void btnComp_Click(object sender, System.EventArgs e) {
			// Compares the two folder paths in the text boxes.
			Compare	comp=new Compare(tbComp1.Text,tbComp2.Text,this);
			comp.DoCompare();
		}
		public void SetP2PConfig(int sortType,int thumbFormat){
			// Stores the P2P sort type and thumbnail format in the config.
			config.sortTypeP2P=sortType;
			config.thumbFormatP2P=thumbFormat;
		}
		private void tmrRfrshOl_Elapsed(object sender, System.EventArgs e) {
			// The timer is stopped during the work so ticks cannot overlap. The list is refreshed
			// only while files are published, and download tabs are opened automatically only when
			// the auto-download box is ticked.
			tmrRfrshOl.Stop();
			if( config.currentUploads > 0 ){
				this.AccessOnline(true);
				if( this.cbxAutoDnload.Checked ){
					this.SelectEachP2pWhichIsNotDownloading();
				}
			}
			tmrRfrshOl.Start();

		}

	}

}
