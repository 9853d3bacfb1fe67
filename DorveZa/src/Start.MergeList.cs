/*
 * Builds and pages the thumbnail list for the folders selected in the local grid, and handles
 * refresh, folder deletion and saving settings on close. showMergeList uses dtMerge with a
 * mark-and-sweep pass. Each row is cleared, then every file listed in a selected folder's
 * ama-folder.xml is re-marked or added. When show-unregistered is on, supported files found on
 * disk are marked or added too. Rows left unmarked are removed. showSortList then sorts through
 * DefaultView and keeps UcThumb controls only for rows on the visible page, disposing the rest.
 * dtMerge rows are looked up by the pair (movie file, folder name). Comment edits in dtDirName are
 * written back to the folder's xml by the two static column handlers.
 */
using System;
using System.Drawing;
using System.IO;
using System.Diagnostics;
using System.Data;
using System.Management;
using System.Windows.Forms;
using System.Resources;
using System.Text;

namespace DorveZa
{
	public partial class Start : System.Windows.Forms.Form
	{
        private void showSortList( bool isfromTop )
        {
            // In debug mode the bound DataGrid is shown above the thumbnails; isfromTop resets
            // paging to the first row.
            if ( isDebug ) dgList.Visible = true;
            if ( isfromTop ) nStartInList = 0;
            dtMergeView=dtMerge.DefaultView;
            // Index 0 clears the sort, and indices 1–4 each pick one sort expression. Every
            // multi-key sort ends with ColMovieFile so that rows with equal keys stay in a stable
            // order.
            if ( cbSort.SelectedIndex == 0 ) {
                dtMergeView.Sort = null;
            }
            if ( cbSort.SelectedIndex == 1 ) {
                dtMergeView.Sort = "ColMovieFile";
            } else if ( cbSort.SelectedIndex == 2 ) {
                dtMergeView.Sort = "ColFSize DESC, ColMovieFile";
            } else if ( cbSort.SelectedIndex == 3 ) {
                dtMergeView.Sort = "ColLevel DESC, ColMovieFile";
            } else if ( cbSort.SelectedIndex == 4 ) {
                dtMergeView.Sort = "ColLevel, ColMovieFile";
            }
            int cummY = 0;
            // When the debug grid is shown, the thumbnails start 5 pixels below it.
            if ( dgList.Visible ){
                pnlMerge.Controls.Add(dgList);
                dgList.DataSource = dtMergeView;
                cummY += dgList.Height+5;
            }
            // Paging buttons only matter when rows exceed numInList. btnPageUp is enabled while
            // more rows follow the page, and btnPageDn while the page does not start at row 0.
            if ( config.numInList < dtMergeView.Count ){
                if ( ( nStartInList+config.numInList ) < dtMergeView.Count ){
                    btnPageUp.Enabled = true;
                }else{
                    btnPageUp.Enabled = false;
                }
                if ( 0 < nStartInList ){
                    btnPageDn.Enabled = true;
                }else{
                    btnPageDn.Enabled = false;
                }
            }else{
                btnPageUp.Enabled = false;
                btnPageDn.Enabled = false;
            }
            if ( 0 < dtMergeView.Count ){
                // The label is 1-based and capped at Count. For example, nStartInList 20,
                // numInList 10 and 25 rows give "21-25/25".
                int t_from = nStartInList+1;
                int t_to;
                if ( ( nStartInList+config.numInList ) < dtMergeView.Count ){
                    t_to = (nStartInList+config.numInList);
                }else{
                    t_to = dtMergeView.Count;
                }
                lblPage.Text = t_from+"-"+t_to+"/"+dtMergeView.Count;
            }
            System.Console.WriteLine("List from {0} to {1}", nStartInList, (nStartInList+config.numInList));
            // The view is indexed in sort order. Writing ColUcThumb does not touch any sort key,
            // so row positions stay fixed during this loop.
            for ( int i=0; i<dtMergeView.Count; ++i ) {
                if ( i < nStartInList ){
                    // Rows before the page have their control unhooked, closed and disposed, and
                    // the cell is reset to DBNull so a later page builds a fresh one.
                    if ( dtMergeView[i]["ColUcThumb"] != System.DBNull.Value ) {
                        UcThumb ucLine = (UcThumb)dtMergeView[i]["ColUcThumb"];
                        ucLine.MyEvent -= new EventHandler(ucThumb_MyEvent);
                        ucLine.LevelChanged -= new LevelChangedEventHandler(ucThumb_LevelChanged);
                        ucLine.CloseFiles();
                        ucLine.Dispose();
                        dtMergeView[i]["ColUcThumb"] = System.DBNull.Value;
                    }
                } else if ( (i >= (nStartInList+config.numInList) ) ) {
                    if ( dtMergeView[i]["ColUcThumb"] != System.DBNull.Value ) {
                        UcThumb ucLine = (UcThumb)dtMergeView[i]["ColUcThumb"];
                        ucLine.MyEvent -= new EventHandler(ucThumb_MyEvent);
                        ucLine.LevelChanged -= new LevelChangedEventHandler(ucThumb_LevelChanged);
                        ucLine.CloseFiles();
                        ucLine.Dispose();
                        dtMergeView[i]["ColUcThumb"] = System.DBNull.Value;
                    }
                } else {
                    UcThumb aOneLine;
                    // A row on the page reuses its control, or gets a new one with both events
                    // hooked. Its settings are refreshed from config every time.
                    if ( dtMergeView[i]["ColUcThumb"] == System.DBNull.Value ) {
                        aOneLine = new UcThumb();
                        aOneLine.MyEvent += new EventHandler(ucThumb_MyEvent);
                        aOneLine.LevelChanged += new LevelChangedEventHandler(ucThumb_LevelChanged);
                    } else {
                        aOneLine = (UcThumb)dtMergeView[i]["ColUcThumb"];
                    }
                    aOneLine.format = cbThumb.SelectedIndex;
                    aOneLine.isSeparateWmp = config.isSeparateWmp;
                    aOneLine.dirName = (string)dtMergeView[i]["ColOrgDirName"];
                    aOneLine.fe = (FileEval)dtMergeView[i]["ColFileEval"];
                    aOneLine.startFrm = this;
                    aOneLine.netCtrl = config.netCtrl;
                    aOneLine.isRegisted = config.isRegisted;
                    aOneLine.autoPlayNext = config.autoPlayNext;

                    aOneLine.showContents();
                    pnlMerge.Controls.Add(aOneLine);
                    // Controls are stacked top-down; each one's Y position is the sum of the
                    // heights above it.
                    aOneLine.Location = new Point(0,cummY);
                    cummY = cummY + aOneLine.Size.Height;
                    dtMergeView[i]["ColUcThumb"] = aOneLine;
                }
            }
        }

        public void showMergeList( bool isfromTop )
        {
            Boolean hitSel = false;

            // listの一時クリア
            pnlMerge.Controls.Clear();
            
            // ColCheckを全rowクリア
            foreach (DataRow myRow in dtMerge.Rows)
            {
                // Mark phase: every row starts unchecked, and only rows confirmed below survive
                // the sweep.
                myRow["ColCheck"] = false;
            }

            string newDir = "";
            for ( int i0=0;i0<dtDirName.Rows.Count; ++i0 ) {
                if ( dgLocalFolder.IsSelected(i0) ) {
                    // 選択しているフォルダの処理
                    hitSel = true;
                    newDir = "" ;

                    int i;
                    // Grid row i0 is matched to a dtDirName row by name, because the grid order
                    // need not match the table order. Every grid name must exist in the table, or
                    // i reaches Count and the row access throws.
                    for ( i=0; i<dtDirName.Rows.Count; ++i ) {
                        newDir = (string)dtDirName.Rows[i]["ColDirName"];
                        if ( (string)dgLocalFolder[i0,0] == newDir )
                            break;
                    }
                    dtDirName.Rows[i]["ColIsSel"] = true;

                    StatusPrint(0, RM.l.GetString("START_SM_START_FOL")+newDir);
                    System.Console.WriteLine("showMergeList : {0}, {1}", i0.ToString(), newDir);
                    // UpdateCash returns true when the cached list changed; only then is the xml
                    // rewritten and the file count updated.
                    UcDirList aDirList = (UcDirList)dtDirName.Rows[i]["ColUcDirList"];
                    // リストをアップデートする  存在チェック、ファイルチェック
                    if ( aDirList.UpdateCash(newDir+Path.DirectorySeparatorChar+"ama-folder.xml") ) {
                        // リストをキャッシュにライトバックする
                        aDirList.WriteFile(newDir+Path.DirectorySeparatorChar+"ama-folder.xml");
                        dtDirName.Rows[i]["ColNFiles"] = aDirList.dtFile.Rows.Count;
                    }

                    String sShowUnreg = null;
                    foreach (DataRow myRow in aDirList.dtFile.Rows) {
                        // 登録ムービィかチェック
                        object[] findCol = new Object[2];
                        findCol[0] = myRow["ColMovieFile"];
                        findCol[1] = dtDirName.Rows[i]["ColDirName"];
                        // dtMerge's key is (movie file, folder name), so the same movie listed in
                        // two folders gives two rows.
                        DataRow dr1 = dtMerge.Rows.Find(findCol);

                        if ( dr1 == null ) { // 登録なし
                            string iniEvalPath = Path.Combine((string)dtDirName.Rows[i]["ColDirName"], (string)myRow["ColAttrFile"]);
                            // The FileEval comes from the attribute file named in the folder list,
                            // read relative to the album folder.
                            FileEval fe = FileEval.ReadFileEval(iniEvalPath);
                            
                            // ハッシュがない場合はハッシュを求める
                            if ( fe.hash.Length == 0 ) {
                                // albumfolder で保存しているファイルと、データベースで登録する
                                // ファイルが一致しているか。また、実在しているかの確認をする
                                if ( !fe.movieFile.StartsWith("DVD_Video-") ) {
                                    // A hash is computed only for non-DVD entries whose album
                                    // folder is this folder and whose movie file still exists. The
                                    // result is written back so later loads skip it.
                                    if ( (newDir == A_MV_ALBUM.getAlbumFolder(fe.movieFile) ) && 
                                        (File.Exists( fe.movieFile )) ){
                                        // ハッシュをとる
                                        Compare cmp = new Compare(this);
                                        fe.hash = cmp.getHash( fe.movieFile );
                                        // AMA® を更新書き込み
                                        FileEval.WriteFileEval( iniEvalPath, fe );
                                        
                                        StatusPrint(0, RM.l.GetString("START_SM_GETHASH")+fe.movieFile );
                                    }
                                 }
                            }// ハッシュをとる

                            // A new row starts with no thumbnail control. Its upload, size, rating
                            // and hash columns copy the FileEval so they can be sorted and
                            // filtered.
                            DataRow aRow = dtMerge.NewRow();
                            aRow["ColMovieFile"] = myRow["ColMovieFile"];
                            aRow["ColOrgDirName"] = dtDirName.Rows[i]["ColDirName"];
                            aRow["ColFileEval"] = fe;
                            aRow["ColCheck"] = true;
                            aRow["ColUcThumb"] = System.DBNull.Value;
                            aRow["ColUpload"] = fe.upload;
                            aRow["ColFSize"] = fe.movieFileSize;
                            aRow["ColLevel"] = fe.level;
                            aRow["ColHash"] = fe.hash;
                            
                            dtMerge.Rows.Add(aRow);
                            // Keeps the path of the last listed movie; its directory is scanned
                            // for unregistered files below.
                            sShowUnreg = (string)myRow["ColMovieFile"];

                        } else { // 登録あり
                            sShowUnreg = (string)dr1["ColMovieFile"];
                            dr1["ColCheck"] = true;
                        }
                    }
                    
                    // An empty folder list gets a made-up dirPath/dummy.mpg, so that
                    // GetDirectoryName still yields the directory to scan.
                    if ( cbxShowUnreg.Checked && ( sShowUnreg == null ) ) {
                        // ファイルが一つもなかった場合は
                        // 擬似ムービーを作って未登録抽出をそれを使って行う
                        sShowUnreg = aDirList.dirPath+Path.DirectorySeparatorChar+"dummy.mpg";
                    }
                    if ( cbxShowUnreg.Checked && ( sShowUnreg != null )) {
                        // 未登録、未アップロードが含まれる場合、
                        // アップロードとしてダミー登録する
                        sShowUnreg = Path.GetDirectoryName(sShowUnreg);
                        // Each supported file in that directory is marked if already in dtMerge.
                        // Otherwise it is added with a fresh FileEval: length -1, size read by
                        // opening the file, and upload false.
                        if ( Directory.Exists(sShowUnreg) ) {
                            string[] movefiles = Directory.GetFiles(sShowUnreg, "*.*");
                            foreach ( string movefile in movefiles ) {
                                String sExt = Path.GetExtension(movefile);
                                if ( A_MV_ALBUM.isSupportedExtension( sExt ) ) {
                                    // 登録ムービィかチェック
                                    object[] findCol1 = new Object[2];
                                    findCol1[0] = movefile;
                                    findCol1[1] = newDir;
                                    DataRow dr1 = dtMerge.Rows.Find(findCol1);
                                    
                                    if ( dr1 != null ) {
                                        dr1["ColCheck"] = true;
                                    } else {
                                        FileEval fe = new FileEval();
                                        fe.movieFile = movefile;
                                        fe.movieFileSec = -1;
                                        FileStream fs= new System.IO.FileStream(movefile, FileMode.Open,
                                            FileAccess.Read, FileShare.Read);
                                        fe.movieFileSize = fs.Length;
                                        fs.Close();
                                        
                                        DataRow aRow = dtMerge.NewRow();
                                        aRow["ColMovieFile"] = movefile;
                                        aRow["ColOrgDirName"] = newDir;
                                        aRow["ColFileEval"] = fe;
                                        aRow["ColCheck"] = true;
                                        aRow["ColUcThumb"] = System.DBNull.Value;
                                        aRow["ColUpload"] = false;
                                        aRow["ColFSize"] = fe.movieFileSize;
                                        aRow["ColLevel"] = fe.level;
                                        aRow["ColHash"] = fe.hash;
                                        
                                        dtMerge.Rows.Add(aRow);
                                    }
                                }
                            }// foreach
                        }
                    }
                    
                } else { // if ( dgLocalFolder.IsSelected(i)
                    // 非選択チェックを外す
                    newDir = "" ;
                    // An unselected grid row clears ColIsSel on its matching dtDirName row, found
                    // by the same name search.
                    int i;
                    for ( i=0; i<dtDirName.Rows.Count; ++i ) {
                        newDir = (string)dtDirName.Rows[i]["ColDirName"];
                        if ( (string)dgLocalFolder[i0,0] == newDir )
                            break;
                    }
                    dtDirName.Rows[i]["ColIsSel"] = false;
                }
            }

                // itemの整理
            {
                // Sweep phase: rows still unchecked lose their control and are deleted, and --i
                // re-checks the shifted index. Any deletion clears the panel before redrawing.
                Boolean isRedraw = false;
                for ( int i=0; i<dtMerge.Rows.Count; ++i ) {
                    if ( (bool)dtMerge.Rows[i]["ColCheck"] == false ) {
                        // check が ofの場合は、アップロードリストからも削除
                        if ( dtMerge.Rows[i]["ColUcThumb"] != System.DBNull.Value ) {
                            UcThumb ucLine = (UcThumb)dtMerge.Rows[i]["ColUcThumb"];
                            pnlMerge.Controls.Remove(ucLine);
                            ucLine.CloseFiles();
                            ucLine.Dispose();
                        }
                        dtMerge.Rows.RemoveAt(i);
                        --i;
                        isRedraw = true;
                    }
                }
                if ( isRedraw )
                    pnlMerge.Controls.Clear();
                    
                // uploadチェックボックスにチェックあった場合
                for ( int i=0; i<dtMerge.Rows.Count; ++i ) {
                    // showUploadLonly is set only around btnUpList_Click's call, and removes every
                    // row not marked for upload.
                    if ( showUploadLonly && (bool)dtMerge.Rows[i]["ColUpload"] == false ) {
                        // check が ofの場合は、アップロードリストからも削除
                        if ( dtMerge.Rows[i]["ColUcThumb"] != System.DBNull.Value ) {
                            UcThumb ucLine = (UcThumb)dtMerge.Rows[i]["ColUcThumb"];
                            pnlMerge.Controls.Remove(ucLine);
                            ucLine.CloseFiles();
                            ucLine.Dispose();
                        }
                        dtMerge.Rows.RemoveAt(i);
                        --i;
                    }
                }

                // The paging and sort step must run after the sweep, so only surviving rows
                // receive controls.
                showSortList( isfromTop );

                // The folder buttons and sort box are enabled only when at least one folder was
                // selected.
                if ( hitSel ) {
                    btnCaptAll.Enabled = true;
                    btnImgView.Enabled = true;
                    btnReLink.Enabled = true;
                    btnDelFolder.Enabled = true;                    
                    cbSort.Enabled = true;

                } else {
                    btnCaptAll.Enabled = false;
                    btnImgView.Enabled = false;
                    btnReLink.Enabled = false;
                    btnDelFolder.Enabled = false;                    
                    cbSort.Enabled = false;
                }
                // Collects only generation 0 after the disposals above.
                GC.Collect(0);

            } //itemの整理のスコープ
        }

        public void showMergeList()
        {
            showMergeList(true);
        }

        private void dgLocalFolder_Click(object sender, System.EventArgs e)
        {
        }

        private void dgLocalFolder_CurrentCellChanged(object sender, System.EventArgs e)
        {
            System.Console.WriteLine(" dgLocalFolder_CurrentCellChanged: ");
        }

        /// <summary>
        /// Rebuilds the folder table, disposes every thumbnail, redraws from the first page and
        /// refreshes the help text. The argument is not read.
        /// </summary>
        public string refreshFolders(int dummy)
        {
            createLocalList(A_MV_ALBUM.albumFolder, uUpload);
            clearMergeList();
            showMergeList();
            HelpMsg();
            return "dummy" ;
        }

        private void btnRefresh_Click(object sender, System.EventArgs e)
        {
            // The drop box text is cleared before the refresh.
            tbDrag.Clear();
            refreshFolders(0);
        }

        private void cbLargeTh_CheckedChanged(object sender, System.EventArgs e)
        {
            showMergeList();
        }

        // このイベントが発生するとき、args.Columnに現在の列オブジェクトが格納されている
        protected static void OnColumnChanged(object sender, DataColumnChangeEventArgs args)
        {
            // Acts only when OnColumnChanging raised the static flag for ColComment, and clears
            // the flag first. A null or DBNull comment is stored as an empty string before the
            // folder's ama-folder.xml is rewritten.
            UcDirList aDirList = null;
            if ( ( args.Column.ColumnName == "ColComment" ) && didCommentChanged ) {
                didCommentChanged = false;
                if ( args.Row["ColUcDirList"] != System.DBNull.Value ) {
                    aDirList = (UcDirList)args.Row["ColUcDirList"];
                    if ( ( args.Row["ColComment"] == null ) || 
                         ( args.Row["ColComment"] == System.DBNull.Value ) ) {
                        aDirList.comment = "";
                    } else {
                        aDirList.comment = (string)args.Row["ColComment"];
                    }
                    aDirList.WriteFile((string)args.Row["ColDirName"]+Path.DirectorySeparatorChar+"ama-folder.xml");
                }
            }
        }

        protected static void OnColumnChanging(object sender, DataColumnChangeEventArgs args)
        {
            // Both operands are typed object, so != compares references. An equal string held in a
            // different instance still sets the flag.
            if ((args.Column.ColumnName == "ColComment") &&
                (args.ProposedValue != null) &&
                (args.Row[args.Column] != args.ProposedValue)) {
                 didCommentChanged = true;
            }
        }
        
        private void Start_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Copies the window geometry, option boxes, panel heights, path-change history,
            // current album and column widths back into config before saving.
            config.StartX = this.Left;
            config.StartY = this.Top;
            config.StartW = this.Width;
            config.StartH = this.Height;
            config.thumbFormat = cbThumb.SelectedIndex;
            config.nickName = tbNickName.Text;
            config.myProfile = tbMyProfile.Text;
            if ( cbxIsNet.Checked )
                config.isNet = 1;
            else
                config.isNet = 0;
            config.isSeparateWmp = cbxIsSepWmp.Checked;
            config.showCaptWindow = cbxShowCaptWin.Checked;
            config.doShowUnreg = cbxShowUnreg.Checked;
            config.searchRecursive = cbxRecursive.Checked;
            config.autoPlayNext = cbxAutoPlayNext.Checked;

            config.sortType = cbSort.SelectedIndex;
            
            config.numMaxUp = (int)nudMaxUp.Value;
            config.captTimeout = (int)nudTimeout.Value;
            config.numInList = (int)nudNList.Value;
            config.isAutoDnload = cbxAutoDnload.Checked;
            
            // 幅レイアウト

            config.pnlTopH = pnlTop.Height;
            config.pnlLocalFolderH = pnlLocalFolder.Height;
            config.pnlOnlineH = pnlOnline.Height;

            // ヒストリ
            config.chgFrom1 = tbFrom1.Text;
            config.chgTo1 = tbTo1.Text;
            config.chgFrom2 = tbFrom2.Text;
            config.chgTo2 = tbTo2.Text;
            config.chgFrom3 = tbFrom3.Text;
            config.chgTo3 = tbTo3.Text;
            
            // アルバム
            config.curentAlbum = cbAlbum.Text;
            
            // 幅レイアウト
            config.dirNameWidth = dgtbcDirName.Width;
            config.nFilesWidth =  dgtbcNFiles.Width;
            
            // The operation limit drops by one when fewer than limit − 4 remain unused, and never
            // goes below 4. For example, a limit of 10 with currentNumForOpLimit 5 becomes 9.
            if ( currentNumForOpLimit < config.numForOpLimit - 4 ) {
                config.numForOpLimit -= 1;
            }
            if ( config.numForOpLimit < 4 ) {
                config.numForOpLimit = 4;
            }


            // Settings are saved before logoff, so they are written whatever the logoff request
            // returns.
            WriteSetting();
            logoff();
	    }
        

        private void btnUpList_Click(object sender, System.EventArgs e)
        {

            // Selects every folder row, so showMergeList covers all folders with upload-only
            // filtering. Afterwards the flag is reset and the rows are unselected again.
            createLocalList(A_MV_ALBUM.albumFolder, uUpload);
            for ( int i=0; i<dtDirName.Rows.Count; ++i ) {
                dgLocalFolder.Select(i);
            }
            showUploadLonly = true;
            showMergeList();
            showUploadLonly = false;
            
            for ( int i=0; i<dtDirName.Rows.Count; ++i ) {
                dgLocalFolder.UnSelect(i);
            }
            
        }

        public WMCtrl getWMCtrl()
        {
            // Lazily creates the embedded player and recreates it once the previous window has
            // been disposed. getDvdView and getWMCtrlSep follow the same rule.
            if ( null == wmc ){
               wmc = new WMCtrl();
            } else if ( wmc.IsDisposed ) {
               wmc = new WMCtrl();
            }
            return wmc;
        }

        public DvdView getDvdView()
        {
            if ( null == dvdc ) {
               dvdc = new DvdView();
            } else if ( dvdc.IsDisposed ) {
               dvdc = new DvdView();
            }
            return dvdc;
        }

        public WMCtrlSep getWMCtrlSep()
        {
            if ( null == wmcSep ) {
               wmcSep = new WMCtrlSep();
            } else if ( wmcSep.IsDisposed ) {
               wmcSep = new WMCtrlSep();
            }
            return wmcSep;
        }

        public WMCtrl WMCtrlObj()
        {
           // Returns the current field without creating one, so this is null before the first
           // getWMCtrl call.
           return wmc;
        }

        public WMCtrlSep WMCtrlSepObj()
        {
           // Like WMCtrlObj, this returns null until getWMCtrlSep has created the window.
           return wmcSep;
        }

        private void btnDelFolder_Click(object sender, System.EventArgs e)
        {
            String deleteFolder = null;
            int cnt = 0;
            // The value in the last selected row's first column becomes the folder to delete.
            // Deletion only goes ahead when exactly one row is selected.
            for ( int i= 0; i < dtDirName.Rows.Count; ++i ) {
                if ( dgLocalFolder.IsSelected( i ) ) {
                    deleteFolder = (string)dgLocalFolder[i,0];
                    ++cnt;
                }
            }
            if ( cnt != 1 ) {
               StatusPrint(2, RM.l.GetString("START_SM_ILL_DEL_MULTI"));
               return;
            }
            
            // Button2 makes No the default answer.
            if ( MessageBox.Show( RM.l.GetString("START_SM_Q_DELFOLDER"), 
                                    RM.l.GetString("MSGBOX_TITLEBAR_WARN"), 
                                    MessageBoxButtons.YesNo, 
                                    MessageBoxIcon.Warning, 
                                    MessageBoxDefaultButton.Button2) == DialogResult.Yes) {
                                    
                // clear merge list
                for ( int i= 0; i < dtMerge.Rows.Count; ++i ) {
                    // Only rows that hold a thumbnail control are removed here; refreshFolders
                    // rebuilds the list afterwards.
                    if ( dtMerge.Rows[i]["ColUcThumb"] != System.DBNull.Value ) {
                        UcThumb ucLine = (UcThumb)dtMerge.Rows[i]["ColUcThumb"];
                        pnlMerge.Controls.Remove(ucLine);
                        ucLine.CloseFiles();
                        ucLine.Dispose();
                        dtMerge.Rows.RemoveAt(i);
                        --i;
                    }
                }
                
                try {
                    // Deletes only the top-level files. Directory.Delete without recursion then
                    // fails if subfolders remain, and that failure is only reported.
                    foreach(String f0 in Directory.GetFiles(deleteFolder,("*.*"))) {
                        StatusPrint(0, RM.l.GetString("START_SM_DEL")+f0);
                        File.Delete(f0);
                    }
                    try {
                        Directory.Delete(deleteFolder,false ) ;
                    }catch (Exception er ){
                        StatusPrint(2, RM.l.GetString("START_SM_DEL_ERR")+er.Message);
                    }
                    Object[] findCol = new Object[1];
                    findCol[0] = deleteFolder;

                    // dtDirName is looked up by the folder path alone, and the row is removed if
                    // found.
                    DataRow dr = dtDirName.Rows.Find(findCol);
                    if ( dr != null ) {
                        dtDirName.Rows.Remove(dr);

                    }
                } catch (Exception er) {
                    StatusPrint(2, RM.l.GetString("START_SM_DEL_ERR")+er.Message);
                }
                // The refresh runs whether or not the deletion succeeded.
                refreshFolders(0);
            }
            return ;
        }

        private void cbThumb_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Redraws the thumbnails in the new size and moves focus to the panel.
            showMergeList();
            pnlMerge.Focus();
        }

        private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // Opens initialHomeUrl through Process.Start.
            System.Diagnostics.Process.Start( config.initialHomeUrl );
            linkLabel1.LinkVisited = true;
	    }

        private void tcMain_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // These options take effect as soon as the tab changes; the remaining settings are
            // saved when the form closes.
            config.captTimeout = (int)nudTimeout.Value;
            config.numInList = (int)nudNList.Value;
            config.showCaptWindow = cbxShowCaptWin.Checked;
            config.autoPlayNext = cbxAutoPlayNext.Checked;
            config.searchRecursive = cbxRecursive.Checked;
            
            // isNet −1 (no server file) skips the check. Otherwise a changed net checkbox warns
            // that a restart is needed and records the new value.
            if ( config.isNet != -1 ) { // 再初期化されてない
                int newIsNet = 0; 
                if ( cbxIsNet.Checked ) newIsNet = 1;
                if ( config.isNet != newIsNet ) {
                    MessageBox.Show( "P2P交換機能を変更するためには、ソフトウエアの再起動が必要です。", null,
                                         MessageBoxButtons.OK, 
                                         MessageBoxIcon.Warning);
                    if ( cbxIsNet.Checked )
                        config.isNet = 1;
                    else
                        config.isNet = 0;
                } 
            }
            // Changing the nickname, profile, player mode or upload count only prompts for a
            // restart here; the values are saved at closing.
            if ( (config.nickName != tbNickName.Text) ||
                 (config.myProfile != tbMyProfile.Text) ||
                 (config.isSeparateWmp != cbxIsSepWmp.Checked) ||
                 (config.numMaxUp != (int)nudMaxUp.Value) ) {
                MessageBox.Show( RM.l.GetString("START_SM_RE_EXEC_TO_BE_VALID"), null,
                                     MessageBoxButtons.OK, 
                                     MessageBoxIcon.Warning);
            }    
            
            // Opening the P2P tab refreshes the local folders and queries the online list.
            if ( tcMain.SelectedTab == tpNet ) {
                refreshFolders(0);
                AccessOnline(true);
            }
        }
        
        public bool WriteOnlineFile()
        {
            try {
                 // The online data set is saved to ama-ol-lst.xml in the working directory; any
                 // exception shows a message and returns false.
                 dsOnline.WriteXml("ama-ol-lst.xml");
                 return true;
            }catch ( Exception er) {
                MessageBox.Show( er.ToString()+":オンラインファイルの書き込みが出来ません。", null,
                                     MessageBoxButtons.OK, 
                                     MessageBoxIcon.Error);
                return false;
            }

        }

        public bool ReadOnlineFile()
        {
            try {
                if ( File.Exists( "ama-ol-lst.xml" ) ) {
                   // ReadXml merges into the data already in dsOnline. Every row's ColIsOl is then
                   // set to 0, including when no file exists.
                   dsOnline.ReadXml("ama-ol-lst.xml");
                }
                for ( int i=0; i < dtOnline.Rows.Count; ++i ) {
                    dtOnline.Rows[i]["ColIsOl"] = 0;
                }
                return true;
            }catch ( Exception er) {
                MessageBox.Show( er.ToString()+":オンラインファイルの読み込みが出来ません。", null,
                                     MessageBoxButtons.OK, 
                                     MessageBoxIcon.Error);
                return false;
            }
        }
    
        private int chksumUpload( string path )
        {
            // A missing file gives 0. Otherwise the result is the sum of all bytes, which wraps in
            // the default unchecked context. For example, bytes 0x01, 0xFF, 0x10 sum to 272.
            if ( !File.Exists( path ) ) return 0;

            FileStream fs= new System.IO.FileStream(path, System.IO.FileMode.Open,
                                                     System.IO.FileAccess.Read, System.IO.FileShare.Read);
            int length    = (int)fs.Length;
            int chksum    = 0;
            BinaryReader br   = new BinaryReader(fs);
            for ( int i=0; i<length; ++i ) {
                chksum += br.ReadByte();
            }
            br.Close();
            fs.Close();
            return chksum;
        }
	}
}
