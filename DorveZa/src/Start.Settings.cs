/*
 * Holds the main form's entry point, its status and debug output, the trial operation counter, the
 * saving and loading of the settings object as XML, getters and setters for window geometry kept
 * in that object, and the recursive scan that builds the local folder table. ReadSetting
 * deserializes config and, on any failure, resets it and writes a new file. WriteSetting
 * serializes config, clearing the file's hidden attribute first and setting it again afterwards.
 * The geometry getters write their clamped values back into config, so a later WriteSetting stores
 * the corrected numbers. createLocalList zeroes the counters, keeps the grid selection across
 * searchLocalList, then trims the table to the display limit.
 */
namespace DorveZa {
using System;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Text;

  public partial class Start : System.Windows.Forms.Form {

    /// <summary>
    /// アプリケーションのメインエントリ ポイントです。
    /// </summary>
    [STAThread]
    static int Main(string[] args){
      // A single command-line argument is stored as the culture before the form is built; zero or
      // several arguments leave it unchanged.
      if (args.Length == 1){
	A_MV_ALBUM.culture    = args[0];
      }
      // Run blocks until the main form closes, and the exit code is always 0.
      System.Windows.Forms.Application.Run(new Start());
      return 0;
    }

    /// <summary>
    /// Appends the text and then a CRLF under a writer lock with no timeout, so two callers of this
    /// method cannot interleave their text with each other's line break.
    /// </summary>
    public void DebugPrint(string s){
      // --------> begin lock DebugPrint()
      rwlDbgprn.AcquireWriterLock(-1);
      tbDebug.AppendText(s);
      tbDebug.AppendText("\r\n");
      rwlDbgprn.ReleaseWriterLock();
    }

    public void StatusPrint(int level, string s){
      // This overload never shows a message box.
      StatusPrint(level, s, false);
    }

    /// <summary>
    /// Level 0 is normal, 1 is warning and 2 is error, and each prefixes its own header field. Any
    /// other level adds no text, gets a random background and shows no box.
    /// </summary>
    public void StatusPrint(int level, string s, bool needMsgBox){
      // --------> begin lock StatusPrint()
      rwlStatus.AcquireWriterLock(-1);
      if (level == 0){
	tbDrag.AppendText(nrmlHeader + s);
	tbDrag.AppendText("\r\n");
      } else if (level == 1){
	tbDrag.AppendText(wrnHeader + s);
	tbDrag.AppendText("\r\n");
      } else if (level == 2){
	tbDrag.AppendText(errHeader + s);
	tbDrag.AppendText("\r\n");
      }
      // An error blinks grey and dark red three times and a warning blinks grey and yellow twice,
      // sleeping 60 ms per phase on the calling thread. An error therefore stalls about 360 ms and
      // a warning about 240 ms, and each ends on its own colour.
      if (level == 2){
	int count = 3;
	while (count-- > 0)	{
	  Thread.Sleep(60);
	  tbDrag.BackColor = Color.FromArgb(160,160,160);
	  tbDrag.Refresh();
	  Thread.Sleep(60);
	  tbDrag.BackColor = Color.FromArgb(160,0,0);
	  tbDrag.Refresh();
	} 
      } else if (level == 1){
	int count = 2;
	while (count-- > 0)	{
	  Thread.Sleep(60);
	  tbDrag.BackColor = Color.FromArgb(160,160,160);
	  tbDrag.Refresh();
	  Thread.Sleep(60);
	  tbDrag.BackColor = Color.FromArgb(192,192,0);
	  tbDrag.Refresh();
	} 
      } else {
	// Each channel gets an offset from 0 to 55, and rkind picks which channel is lowered. For
	// example, rkind 0 with offsets 10, 20 and 30 gives (140, 210, 220). Every channel stays
	// within 95 to 245.
	int rr = rand.Next(56);
	int rg = rand.Next(56);
	int rb = rand.Next(56);
	int rkind = rand.Next(3);
	if (rkind == 0){
	  rr = 150 - rr;
	  rg = 190 + rg;
	  rb = 190 + rb;
	} else if (rkind == 1){
	  rr = 190 + rr;
	  rg = 190 + rg;
	  rb = 150 - rb;
	} else {
	  rr = 190 + rr;
	  rg = 150 - rg;
	  rb = 190 + rb;
	}
	tbDrag.BackColor = Color.FromArgb(rr, rg, rb);
      }
      // A box appears only for levels 1 and 2 when needMsgBox is set, and it is shown while the
      // writer lock is still held.
      if (level == 1){
	if (needMsgBox){
	  MessageBox.Show(s, RM.l.GetString("MSGBOX_TITLEBAR_WARN"),
			  MessageBoxButtons.OK, MessageBoxIcon.Warning);
	}
      } else if (level == 2){
	if (needMsgBox){
	  MessageBox.Show(s, RM.l.GetString("MSGBOX_TITLEBAR_ERR"),
			  MessageBoxButtons.OK, MessageBoxIcon.Error);
	}
      }
      rwlStatus.ReleaseWriterLock();
    }

    /// <summary>
    /// Returns true and prints an error only when the user is unregistered and the counter is
    /// already below zero; otherwise it uses up one operation, including for registered users. For
    /// example, with the counter at 0 it returns false and the counter becomes -1; the next call
    /// returns true and leaves it at -1.
    /// </summary>
    public bool showMsgWhenOverOpLimit(){
      if (config.isRegisted == false){
	if (currentNumForOpLimit < 0){
	  StatusPrint(2, RM.l.GetString("MSG_OVER_LIMIT"));
	  return true;
	}
      }
      currentNumForOpLimit--;
      return false;
    }

    /// <summary>
    /// Runs the same check without decrementing the counter.
    /// </summary>
    public bool showMsgWhenOverOpLimitWithoutDecr(){
      if (config.isRegisted == false){
	if (currentNumForOpLimit < 0){
	  StatusPrint(2, RM.l.GetString("MSG_OVER_LIMIT"));
	  return true;
	}
      }
      return false;
    }

    /// <summary>
    /// Executable names starting with dorvezap2p (compared after lowercasing) use a separate file
    /// name in the common application data folder, so their settings stay apart from other
    /// executables.
    /// </summary>
    public string getSettingPath(){
      string path;
      path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
      string fname = System.IO.Path.GetFileName(System.Windows.Forms.Application.ExecutablePath).ToLower();
      if (fname.StartsWith("dorvezap2p")){
	path += System.IO.Path.DirectorySeparatorChar + "tsamap.xml";
      } else {
	path += System.IO.Path.DirectorySeparatorChar + "tsama.xml";
      }
      return path;
    }
    public void WriteSetting(){
      // When amasvrcgi.xml is missing from the working directory, isNet is set to -1 before
      // saving; ReadLicenseSvr turns -1 back into 1 when it reads that file.
      if (System.IO.File.Exists("amasvrcgi.xml") == false){
	config.isNet = -1;
      }
      System.IO.StreamWriter sw = null;
      try {
	// The hidden attribute is cleared first because Windows can refuse to overwrite a hidden file
	// with StreamWriter.
	if (System.IO.File.Exists(this.getSettingPath())){
	  System.IO.FileInfo iConfig = new System.IO.FileInfo(this.getSettingPath());
	  iConfig.Attributes &= ~System.IO.FileAttributes.Hidden;
	}
	System.Xml.Serialization.XmlSerializer serializer =
	  new System.Xml.Serialization.XmlSerializer(typeof(ConfigData));
	sw = new System.IO.StreamWriter(this.getSettingPath());
	serializer.Serialize(sw, config);
	sw.Close();
	if (System.IO.File.Exists(this.getSettingPath())){
	  System.IO.FileInfo iConfig = new System.IO.FileInfo(this.getSettingPath());
	  iConfig.Attributes |= System.IO.FileAttributes.Hidden;
	}
      }
      catch (Exception err) {
	// On any failure the exception text is shown and the main form is closed, which ends
	// Application.Run in Main.
	MessageBox.Show(err.ToString() + ":" + RM.l.GetString("START_CANNOT_WRITESWTTING"), null,
			MessageBoxButtons.OK, MessageBoxIcon.Error);
	this.Close();
      }
    }

    /// <summary>
    /// resetSetting also runs after a successful load. Any failure, such as a missing file or bad
    /// XML, resets the current config, writes a new file and shows the first-run message.
    /// </summary>
    public void ReadSetting(){
      System.IO.FileStream fs = null;
      try {
	System.Xml.Serialization.XmlSerializer serializer =
	  new System.Xml.Serialization.XmlSerializer(typeof(ConfigData));
	fs = new System.IO.FileStream(this.getSettingPath(), System.IO.FileMode.Open, System.IO.FileAccess.Read);
	config = (ConfigData)serializer.Deserialize(fs);
	fs.Close();
	config.resetSetting();
      }
      catch (System.Exception) {
	// Invalid Setting File
	config.resetSetting();
	// fs is still null when the open itself failed.
	if (fs != null){
	  fs.Close();
	}
	WriteSetting();
	MessageBox.Show(RM.l.GetString("START_FORM_VERY_INIT_MSG"), 
			RM.l.GetString("MSGBOX_TITLEBAR_INFO"),
			MessageBoxButtons.OK, MessageBoxIcon.Information);

      }
    }

    /// <summary>
    /// Works in two phases. First it reads the bin column of the first row as hex pairs and writes
    /// the bytes to a temporary file; then it reads that file as XML to set lcsSvrCgi. It returns
    /// false only if the first phase fails; a failure in the second phase still returns true.
    /// </summary>
    public bool ReadLicenseSvr(){
      string newFname = "amasvrcgi-h.xml";
      try {
	System.Data.DataSet ds = new System.Data.DataSet();
	System.IO.FileStream fs = new System.IO.FileStream("amasvrcgi.xml", System.IO.FileMode.Open, System.IO.FileAccess.Read);
	ds.ReadXml(fs);
	fs.Close();
	System.Data.DataTable dt = ds.Tables[0];
	string bin = (string)dt.Rows[0]["bin"];
	System.IO.FileStream newFs = new System.IO.FileStream(newFname, System.IO.FileMode.Create);
	System.IO.BinaryWriter bw = new System.IO.BinaryWriter(newFs);

	// Every two hex characters become one byte, for example "1F" gives 31. A trailing odd
	// character is dropped because Length/2 rounds down, and a pair that is not hex throws and
	// takes the false path.
	for (int i=0; i<bin.Length/2; i++) {
	  string s2 = bin.Substring(i*2, 2);
	  byte b = Convert.ToByte(s2, 16);
	  bw.Write(b);
	}
	bw.Close();
	newFs.Close();
      }
      catch(System.Exception){
	System.IO.File.Delete(newFname);
	return false;
      }
      try {
	System.Data.DataSet ds = new System.Data.DataSet();
	System.IO.FileStream fs = new System.IO.FileStream(newFname, System.IO.FileMode.Open, System.IO.FileAccess.Read);
	ds.ReadXml(fs);
	fs.Close();
	System.Data.DataTable dt = ds.Tables[0];
	config.lcsSvrCgi = (string)dt.Rows[0]["lcs"];
	System.Console.WriteLine("amasvrcgi.xml - lcsSvrCgi:'{0}'", config.lcsSvrCgi);
	// isNet becomes 1 when the config is free or when it was -1; other values are kept.
	if (config.isFree){
	  config.isNet = 1;
	} else if (config.isNet == -1){
	  config.isNet = 1;
	}
	// The temporary file is kept only when isDebug is true.
	if (isDebug == false){
	  System.IO.File.Delete(newFname);
	}
      }
      catch(System.Exception){
	System.IO.File.Delete(newFname);
	return true;
      }
      return true;
    }

    public Point GetWMCtrlLocation(){
      // X above 1024 becomes 1020 and a negative X becomes 0; Y is capped the same way at 764. For
      // example, (1500, -3) gives (1020, 0).
      config.WMCtrlX = config.WMCtrlX > 1024 ? 1020 : config.WMCtrlX;
      config.WMCtrlX = config.WMCtrlX < 0    ? 0 : config.WMCtrlX; 
      config.WMCtrlY = config.WMCtrlY > 768 ? 764 : config.WMCtrlY;
      config.WMCtrlY = config.WMCtrlY < 0   ? 0 : config.WMCtrlY; 
      return new Point(config.WMCtrlX, config.WMCtrlY);
    }
    /// <summary>
    /// Setters store raw values; clamping happens on the next Get.
    /// </summary>
    public void SetWMCtrlLocation(int x, int y){
      config.WMCtrlX = x;
      config.WMCtrlY = y;
    }
    public Size GetWMCtrlSize(){
      // The limit is the first screen's working area minus 64. Larger values are capped, and
      // values under 192 are reset to the full limit. For example, a 1280x1024 area gives a limit
      // of 1216x960, and a stored width of 100 becomes 1216.
      Screen [] screens = Screen.AllScreens;
      int w = screens[0].WorkingArea.Width - 64;
      int h = screens[0].WorkingArea.Height - 64;
      config.WMCtrlW = config.WMCtrlW > w  ?  w : config.WMCtrlW;
      config.WMCtrlW = config.WMCtrlW < 192? w : config.WMCtrlW; 
      config.WMCtrlH = config.WMCtrlH > h ?  h : config.WMCtrlH;
      config.WMCtrlH = config.WMCtrlH < 192? h : config.WMCtrlH; 
      return new Size(config.WMCtrlW, config.WMCtrlH);
    }
    public void SetWMCtrlSize(int w, int h){
      config.WMCtrlW = w;
      config.WMCtrlH = h;
    }

    public Point GetWMCtrlSepLocation(){
      config.WMCtrlSepX = config.WMCtrlSepX > 1024 ? 1020 : config.WMCtrlSepX;
      config.WMCtrlSepX = config.WMCtrlSepX < 0    ? 0 : config.WMCtrlSepX; 
      config.WMCtrlSepY = config.WMCtrlSepY > 768 ? 764 : config.WMCtrlSepY;
      config.WMCtrlSepY = config.WMCtrlSepY < 0   ? 0 : config.WMCtrlSepY; 
      return new Point(config.WMCtrlSepX, config.WMCtrlSepY);
    }
    public void SetWMCtrlSepLocation(int x, int y){
      config.WMCtrlSepX = x;
      config.WMCtrlSepY = y;
    }
    public Size GetWMCtrlSepSize(){
      // Width over 1024 becomes 1020 and under 192 becomes 840; height over 768 becomes 764 and
      // under 192 becomes 752.
      config.WMCtrlSepW = config.WMCtrlSepW > 1024 ? 1020 : config.WMCtrlSepW;
      config.WMCtrlSepW = config.WMCtrlSepW < 192  ?  840 : config.WMCtrlSepW; 
      config.WMCtrlSepH = config.WMCtrlSepH > 768  ?  764 : config.WMCtrlSepH;
      config.WMCtrlSepH = config.WMCtrlSepH < 192  ?  752 : config.WMCtrlSepH; 
      return new Size(config.WMCtrlSepW, config.WMCtrlSepH);
    }
    public void SetWMCtrlSepSize(int w, int h){
      config.WMCtrlSepW = w;
      config.WMCtrlSepH = h;
    }

    public Size GetImgViewSize(){
      // Same rule as the separator size, but the lower threshold is 128.
      config.ImgViewW = config.ImgViewW > 1024 ? 1020 : config.ImgViewW;
      config.ImgViewW = config.ImgViewW < 128  ?  840 : config.ImgViewW; 
      config.ImgViewH = config.ImgViewH > 768  ?  764 : config.ImgViewH;
      config.ImgViewH = config.ImgViewH < 128  ?  752 : config.ImgViewH; 
      return new Size(config.ImgViewW, config.ImgViewH);
    }
    public void SetImgViewSize(int w, int h){
      config.ImgViewW = w;
      config.ImgViewH = h;
    }

    public Point GetImgViewLocation(){
      config.ImgViewX = config.ImgViewX > 1024 ? 1020 : config.ImgViewX;
      config.ImgViewX = config.ImgViewX < 0    ? 0 : config.ImgViewX; 
      config.ImgViewY = config.ImgViewY > 768 ? 764 : config.ImgViewY;
      config.ImgViewY = config.ImgViewY < 0   ? 0 : config.ImgViewY; 
      return new Point(config.ImgViewX, config.ImgViewY);
    }
    public void SetImgViewLocation(int x, int y){
      config.ImgViewX = x;
      config.ImgViewY = y;
    }

    public int GetVolume(){
      return config.volume;
    }
    public void SetVolume(int vol){
      config.volume = vol;
    }
    public bool GetWMCtrlTopFlag(){
      return config.isWMCtrlTop;
    }
    public void SetWMCtrlTopFlag(bool isTop){
      config.isWMCtrlTop = isTop;
    }

    /// <summary>
    /// X and Y are clamped like the window positions, while width and height only have the minimums
    /// 640 and 480 and no maximum.
    /// </summary>
    public Rectangle GetCaptImgRect(){
      config.CaptImgX = config.CaptImgX > 1024 ? 1020 : config.CaptImgX;
      config.CaptImgX = config.CaptImgX < 0    ? 0 : config.CaptImgX; 
      config.CaptImgY = config.CaptImgY > 768 ? 764 : config.CaptImgY;
      config.CaptImgY = config.CaptImgY < 0   ? 0 : config.CaptImgY;
      config.CaptImgW = config.CaptImgW < 640 ? 640 : config.CaptImgW; 
      config.CaptImgH = config.CaptImgH < 480 ? 480 : config.CaptImgH; 
      return new Rectangle(config.CaptImgX, 
			     config.CaptImgY,
			     config.CaptImgW,
			     config.CaptImgH);
    }
    public void SetCaptImgRect(int x, int y, int w, int h){
      config.CaptImgX = x;
      config.CaptImgY = y;
      config.CaptImgW = w;
      config.CaptImgH = h;
    }

    public Point GetSelImgLocation(){
      config.SelImgX = config.SelImgX > 1024 ? 1020 : config.SelImgX;
      config.SelImgX = config.SelImgX < 0    ? 0 : config.SelImgX; 
      config.SelImgY = config.SelImgY > 768 ? 764 : config.SelImgY;
      config.SelImgY = config.SelImgY < 0   ? 0 : config.SelImgY; 
      return new Point(config.SelImgX, config.SelImgY);
    }
    public void SetSelImgLocation(int x, int y){
      config.SelImgX = x;
      config.SelImgY = y;
    }

    /// <summary>
    /// The object parameter fits the ParameterizedThreadStart signature and is cast back to Start.
    /// </summary>
    private static void startServ(object startFrm){
      DorveZa.p2psrv.StartListening((Start)startFrm);
    }

    /// <summary>
    /// Walks the subdirectories of dirName depth first, not dirName itself. Only a folder that
    /// holds an .xml file loads its ama-folder.xml, which is rewritten when UpdateCash reports a
    /// change, and gets a row in dtDirName keyed by path.
    /// </summary>
    private void searchLocalList(string dirName, UcDirList uUpload){
      try {
	foreach ( string dir in System.IO.Directory.GetDirectories(dirName) ){
	  string[] fname = System.IO.Directory.GetFiles(dir, "*.xml");
	  if (fname.Length > 0) {
	    UcDirList uDirList = new UcDirList();
	    uDirList.startFrm = this;
	    uDirList.ReadFile(dir + System.IO.Path.DirectorySeparatorChar + "ama-folder.xml");
	    if (uDirList.UpdateCash(dir + System.IO.Path.DirectorySeparatorChar + "ama-folder.xml")){
	      uDirList.WriteFile(dir + System.IO.Path.DirectorySeparatorChar + "ama-folder.xml");
	    }
	    
	    // A folder with no file rows and an empty comment loses its ama-folder.xml and its table
	    // row.
	    if (uDirList.dtFile.Rows.Count == 0){
	      if ((uDirList.comment == null)||
		  (uDirList.comment == "")){
		System.IO.File.Delete(dir + System.IO.Path.DirectorySeparatorChar + "ama-folder.xml");
		object [] keys = new object [1];
		keys[0] = dir; 
		System.Data.DataRow found = dtDirName.Rows.Find(keys);
		if (found != null){
		  dtDirName.Rows.Remove( found );
		}
		// The recursion happens here because continue skips the recursion at the end of the loop.
		searchLocalList(dir, uUpload);
		continue;
	      }
	    }
	    
	    object [] dirKeys = new object [1];
	    dirKeys[0] = dir; 
	    // Find relies on dtDirName's primary key being the directory path.
	    System.Data.DataRow fDir = dtDirName.Rows.Find(dirKeys);
	    if (fDir != null){
	      fDir["ColDirName"] = dir;
	      fDir["ColComment"] = uDirList.comment;
	      fDir["ColUcDirList"] = uDirList;
	      fDir["ColNFiles"] = uDirList.dtFile.Rows.Count;
	      fDir["ColNUploads"] = uDirList.nUploads;
	    } else {
	      DataRow newRow = dtDirName.NewRow();
	      newRow["ColDirName"] = dir;
	      newRow["ColComment"] = uDirList.comment;
	      newRow["ColUcDirList"] = uDirList;
	      newRow["ColNFiles"] = uDirList.dtFile.Rows.Count;
	      newRow["ColNUploads"] = uDirList.nUploads;
	      // New rows start unselected, while existing rows keep their ColIsSel value.
	      newRow["ColIsSel"] = false;
	      dtDirName.Rows.Add(newRow);
	    }
	    if (uUpload != null){
	      uUpload.addFilesInfo(dir, uDirList);
	    }
	    // The totals add up across the whole walk; createLocalList zeroes them before it starts.
	    config.currentFiles += uDirList.dtFile.Rows.Count;
	    config.currentUploads += uDirList.nUploads;
	    StatusPrint(0, "Updated:" + dir + "(Cnts=" + uDirList.dtFile.Rows.Count.ToString() + ",Ups=" + uDirList.nUploads + ")");
	  }
	  searchLocalList(dir, uUpload);
	}
      }
      catch (System.Exception e1){
	// An exception stops this level's remaining siblings, while the deeper calls catch their own.
	StatusPrint(2, "フォルダを読み込めませんでした：" + dirName + "\r\n" + e1.Message);
      }
    }

    private void createLocalList(string dirName, UcDirList uUpload){
      config.currentFiles = 0;
      config.currentUploads = 0;
      if (uUpload != null){
	uUpload.dtFile.Clear();
      }
      // 選択中のフォルダは選択したままにする（Monoでは行の追加で選択が外れる）
      System.Collections.ArrayList selDirs = new System.Collections.ArrayList();
      // Selected rows are recorded by their path text in column 0, because row indexes can shift
      // as rows are added.
      for (int targetRow = 0; targetRow < dtDirName.Rows.Count; targetRow++){
	if (dgLocalFolder.IsSelected(targetRow)) selDirs.Add(dgLocalFolder[targetRow, 0]);
      }
      searchLocalList(dirName, uUpload);
      for (int targetRow = 0; targetRow < dtDirName.Rows.Count; targetRow++){
	string targetDir = (string)dgLocalFolder[targetRow, 0];
	// registeredFolder is cleared after this pass, so it is reselected only once.
	if (targetDir == registeredFolder || selDirs.Contains(targetDir)){
	  dgLocalFolder.Select(targetRow);
	}
      }
      registeredFolder = "";
      
      // uUpload is used here without a null check, so callers that set isNetAccess must pass one.
      if (config.isNetAccess){
	uUpload.WriteFile("ama-upload.xml");
	dispQueueStatus();
      }
      // Adds row counts until the running total passes numFilesToBeDisplayed. For example, with a
      // limit of 100 and rows of 60, 50 and 30 files, the total reaches 110 at row 1, so the loop
      // breaks with r = 1 and currentRegFiles = 110.
      int totalFilesCount = 0;
      int r;
      for (r=0;r<dtDirName.Rows.Count;r++){
	totalFilesCount += (int)dtDirName.Rows[r]["ColNFiles"];
	if (totalFilesCount > config.numFilesToBeDisplayed){
	  break;
	}	
      }
      currentRegFiles = totalFilesCount;
      dgLocalFolder.CaptionText = RM.l.GetString("START_DGFOLDER_TEXT") + currentRegFiles;
      if (config.isNetAccess){
	dgLocalFolder.CaptionText += "　P2P公開ファイル数：" + config.currentUploads.ToString();
      }
      // r below the row count means the limit was exceeded.
      if (r != dtDirName.Rows.Count){
	config.limitValue(true);
      }
      // The row that crossed the limit is kept and every later row is removed; in the example r
      // becomes 2 and the 30-file row goes.
      if (r < dtDirName.Rows.Count){
	r++;
      }
      while (true){
	if (r>dtDirName.Rows.Count-1){
	  break;
	}
	// Each removal refreshes the form and waits 500 ms on the UI thread.
	this.Refresh();	
	Thread.Sleep(500);
	dtDirName.Rows.RemoveAt(r);
      }
      // The view is sorted only after trimming, so trimming follows the table's insertion order.
      dvDirName.Sort = "ColDirName";
    }

    /// <summary>
    /// Calls Update with the pair both ways, then New.
    /// </summary>
    private void TestFunc(){
      A_MV_ALBUM.albumList.Update("ALBUM02", "ALBUM03");
      A_MV_ALBUM.albumList.Update("ALBUM03", "ALBUM02");
      A_MV_ALBUM.albumList.New("ALBUM04");
    }

    /// <summary>
    /// Appends both help texts without taking rwlStatus and without a line break between them.
    /// </summary>
    void HelpMsg(){
      tbDrag.AppendText(RM.l.GetString("START_HELPMSG1"));
      tbDrag.AppendText(RM.l.GetString("START_HELPMSG2"));
    }
  }
}
