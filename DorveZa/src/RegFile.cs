/*
 * Runs registration of one movie file through two modal forms in order: CaptImg captures images,
 * then SelImg receives the captured selection. Both methods fill the album folder, movie size and
 * length, the last two read from CaptImg's static fields, and share the isFirst flag, so
 * deleteImgs runs only on the first capture of a RegFile instance. startRegister shows the dialogs
 * and repeats the cycle on request; startRegisterWithoutGui drives the same form handlers directly
 * without showing them.
 */
using System;
using System.IO;

namespace DorveZa {
    /// <summary>
    /// 1つので動画ファイルに対する、
    /// album利用アプリのレジスト用ウィンドウ動作を表す
    /// MBC(MovieBrowseCapture == Regist)のControl拡張インタフェース部分
    /// </summary>
    public class RegImgAttr {
        public int pos;
        public string org;
        public int sec;
    }

    /// <summary>
    /// Callers set startFrm, movieFile and config before calling either method; startRegister may
    /// replace movieFile with the value SelImg returns.
    /// </summary>
    public class RegFile {
        public Start startFrm;
        public String movieFile;
        public ConfigData config;
        private string albumFolder;
        private long movieFileSize;
        private int movieFileSec;
        /// <summary>
        /// Cleared on the first capture, so a recapture or a later call on the same instance keeps
        /// existing images.
        /// </summary>
        private bool isFirst = true;

        /// <summary>
        /// CaptImgクラスにより画像をキャプチャし、SelectImgiで登録して、結果を格納する。
        /// </summary>
        public void startRegister(){

            string vfileName = Path.GetFileName(movieFile);
            string fileBody = Path.GetFileNameWithoutExtension(vfileName);
            startFrm.DebugPrint(movieFile);
            albumFolder = A_MV_ALBUM.getAlbumFolder(movieFile);
            // An existing XML file with the same base name in the album folder only triggers a
            // status message; registration continues.
            string statsPath = albumFolder + Path.DirectorySeparatorChar + fileBody + ".xml";
            if (File.Exists(statsPath)){
                startFrm.StatusPrint(1, 
                    RM.l.GetString("RF_SM_OVERRIDE"));
            }

            CaptImg captImgFrm     = new CaptImg();
            captImgFrm.config    = config;
            captImgFrm.movieFile = movieFile;
            captImgFrm.fileBody    = fileBody;
            captImgFrm.msgFromOrigin =
                RM.l.GetString("RF_SM_FIRSTCAPT");
            captImgFrm.startFrm  = startFrm;
            captImgFrm.albumFolder = albumFolder;

            if (isFirst){
                isFirst = false;
                captImgFrm.deleteImgs();
            }

            if (! captImgFrm.CaptImgPreLoad()){
                return;
            }
            
            // キャプチャウィンドウでの画像指定インタフェース
            // 指定画像配列をcaptImgFrm.selImgで受け取る。
            System.Windows.Forms.DialogResult ret1 = 
                captImgFrm.ShowDialog(startFrm);
            
            RegImgAttr[] svSelImg = captImgFrm.selImg;
            // Read from CaptImg's static fields right after the dialog, together with the
            // selection, before the form is disposed.
            movieFileSize = CaptImg.movieFileSize;
            movieFileSec  = CaptImg.movieFileSec;
            captImgFrm.Close();
            captImgFrm.Dispose();
            
            if ( ! ret1.Equals(System.Windows.Forms.DialogResult.OK)) {
                startFrm.StatusPrint(2, 
                    RM.l.GetString("RF_SM_CANCEL"));
                return;
            }            
            
            // キャプチャされた画像の選択ウィンドウを起動
            // 指定画像配列をselImgFrm.selImgで受け取る。
            SelImg selImgFrm  = new SelImg();
            selImgFrm.selImg      = svSelImg;
            
            selImgFrm.albumFolder = albumFolder;
            selImgFrm.startFrm    = startFrm;
            selImgFrm.movieFile   = movieFile;
            selImgFrm.fileBody      = fileBody;
            selImgFrm.movieFileSec    = movieFileSec;
            selImgFrm.movieFileSize   = movieFileSize;
            selImgFrm.isRegisted      = config.isRegisted;
            selImgFrm.netCtrl         = config.netCtrl;
            
            System.Windows.Forms.DialogResult ret2 =
                selImgFrm.ShowDialog(startFrm);
            // cmdType 1 with OK starts another capture-select cycle recursively, with isFirst
            // already false; any other value with OK goes straight to the folder refresh.
            int cmd = selImgFrm.cmdType;
            movieFile = selImgFrm.movieFile;	// SelImg may have moved the movie
            selImgFrm.Close();
            
            // ret == OK が押されたなら start register
            if (ret2.Equals(System.Windows.Forms.DialogResult.OK)){
                // 戻りコードが 1 recapture, 2 connect to Album
                if (cmd == 1){
                    // "recapture" が選ばれたらもう一度、
                    // キャプチャ-選択サイクルを起動する。
                    startRegister();
                }
            } else {
                startFrm.StatusPrint(2, 
                    RM.l.GetString("RF_SM_CANCEL"));
                return;
            }
            
            // Reached after each OK, including on return from a recursive recapture, so every
            // level of recapture refreshes the folders once.
            startFrm.refreshFolders(1);
        }
        
        /// <summary>
        /// CaptImgクラスにより画像をキャプチャし、何も確認せずに登録して、結果を格納する。
        /// バッチ処理から呼ばれる。
        /// </summary>
        public bool startRegisterWithoutGui(){

            // Batch variant: returns false only when CaptImgPreLoad fails, otherwise true, with no
            // dialog result to check and no folder refresh.
            string vfileName = Path.GetFileName(movieFile);
            string fileBody = Path.GetFileNameWithoutExtension(vfileName);
            startFrm.DebugPrint(movieFile);
            albumFolder = A_MV_ALBUM.getAlbumFolder(movieFile);
            string statsPath = albumFolder + Path.DirectorySeparatorChar + fileBody + ".xml";
            if (File.Exists(statsPath)){
                startFrm.StatusPrint(1, 
                    RM.l.GetString("RF_SM_OVERRIDE"));
            }

            CaptImg captImgFrm     = new CaptImg();
            captImgFrm.config    = config;
            captImgFrm.movieFile = movieFile;
            captImgFrm.fileBody    = fileBody;
            captImgFrm.msgFromOrigin =
                RM.l.GetString("RF_SM_FIRSTCAPT");
            captImgFrm.startFrm  = startFrm;
            captImgFrm.albumFolder = albumFolder;

            if (isFirst){
                isFirst = false;
                captImgFrm.deleteImgs();
            }

            if (! captImgFrm.CaptImgPreLoad()){
                return false;
            }
            
            // キャプチャウィンドウでの画像指定リストを作る
            captImgFrm.CaptImg_Load(null, null);
            // The load and save-and-close handlers are called directly with null sender and args
            // in place of user clicks, so selImg is filled without showing the form.
            captImgFrm.button1_Click(null, null); // 保存して閉じるボタン

            // 指定画像配列をcaptImgFrm.selImgで受け取る。
            RegImgAttr[] svSelImg = captImgFrm.selImg;
            movieFileSize = CaptImg.movieFileSize;
            movieFileSec  = CaptImg.movieFileSec;
            captImgFrm.Close();
            captImgFrm.Dispose();
            
            // 指定画像配列をselImgFrm.selImgで受け取る。
            SelImg selImgFrm  = new SelImg();
            selImgFrm.selImg      = svSelImg;
            
            selImgFrm.albumFolder = albumFolder;
            selImgFrm.startFrm    = startFrm;
            selImgFrm.movieFile   = movieFile;
            selImgFrm.fileBody      = fileBody;
            selImgFrm.movieFileSec    = movieFileSec;
            selImgFrm.movieFileSize   = movieFileSize;
            selImgFrm.isRegisted      = config.isRegisted;
            selImgFrm.netCtrl         = config.netCtrl;
            
            // SelImg is likewise loaded and its save handler invoked directly, with no dialog and
            // no cmdType check.
            selImgFrm.SelImg_Load(null, null);
            selImgFrm.btnSave_Click(null, null); // save button

            selImgFrm.Close();
            return true;
        }
    }
}
