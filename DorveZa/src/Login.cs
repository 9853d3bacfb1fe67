/*
 * Shows a modal login dialog that first asks the ama-info.cgi server script for a status code, a
 * message and an optional base URL. It then lets the user enter a nickname and a license key, and
 * sends them to ama-pass.cgi. The caller sets config and then calls ShowMyDialog, which stores the
 * Start object used for debug logging, runs AccessVpInfo before the form appears, and opens the
 * form modally. Login-button clicks move through states keyed on the button's own caption, calling
 * AccessVpPass and isGoodRegistKey and copying the nickname, returned password and license flags
 * back into config. Both server replies share one line format: a VP-REP=n line opens a record,
 * backslash-separated fields follow, and VP-END closes it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Threading;

namespace DorveZa
{
	/// <summary>
	/// Login の概要の説明です。
	/// </summary>
     public class Login : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblRegist;
		private System.Windows.Forms.TextBox tbRegist;

		private System.Windows.Forms.LinkLabel linkLabel1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnLogin;
		private System.Windows.Forms.TextBox tbPass;
		private System.Windows.Forms.TextBox tbNickname;
		private System.Windows.Forms.Label lblNickname;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.Label lblNetMsg;

        /// <summary>
        /// Stays 999 until AccessVpPass gets reply code 0, when it becomes 0; it is public and can
        /// be read after the dialog closes.
        /// </summary>
        public int isFail = 999;
        /// <summary>
        /// Must be assigned before ShowMyDialog, which reads it at once; the dialog reads and
        /// writes its fields throughout.
        /// </summary>
        public ConfigData config;

        /// <summary>
        /// -999 means no VP-REP line was seen, 0 and 1 are the server's codes, and -1 marks a
        /// request or parse failure.
        /// </summary>
        private int vpInfoRetCode = -999;
        /// <summary>
        /// Stays empty unless the info reply's second field is an absolute http or https URL;
        /// ShowMyDialog builds the link target from it.
        /// </summary>
        private string vpInfoAppBaseUrl = "";
        private string vpInfoAppInfoUrl = "";
        private string vpInfoRetMsg = "";
        /// <summary>
        /// -999 until a login request has run, which btnLogin_Click checks to decide whether to
        /// send one; 50 marks a nickname rejected locally before any request, 0 to 4 are server
        /// codes, and -1 is a request or parse failure.
        /// </summary>
        public int vpPassRetCode = -999;
        /// <summary>
        /// Days left on the account, as text from the pass reply; "99999" is treated as no limit to
        /// report.
        /// </summary>
        private string vpPassExpireLeftDays = "";

        /// <summary>
        /// Set by ShowMyDialog; both server calls log through it, so neither may run before that
        /// assignment.
        /// </summary>
        private Start start;

		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Login()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

            // Captions are localized only after InitializeComponent has created the controls;
            // btnLogin is left out because btnLogin_Click compares its caption against literal
            // Japanese strings to pick the next step.
            this.Text = RM.l.GetString("LOGIN_FORM_TEXT");
            label4.Text = RM.l.GetString("LOGIN_LABEL4_TEXT");
            lblNetMsg.Text = RM.l.GetString("LOGIN_LBLNETMSG_TEXT");
            label2.Text = RM.l.GetString("LOGIN_LABEL2_TEXT");
            linkLabel1.Text = RM.l.GetString("LOGIN_LINKLABEL1_TEXT");
            lblRegist.Text = RM.l.GetString("LOGIN_LBLREGIST_TEXT");
            btnCancel.Text  = RM.l.GetString("LOGIN_BTNCANCEL_TEXT");
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed disposal releases the designer container; base.Dispose runs in both
			// cases to free the form itself.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.lblRegist = new System.Windows.Forms.Label();
            this.tbRegist = new System.Windows.Forms.TextBox();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.btnLogin = new System.Windows.Forms.Button();
            this.tbPass = new System.Windows.Forms.TextBox();
            this.lblNickname = new System.Windows.Forms.Label();
            this.tbNickname = new System.Windows.Forms.TextBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
            this.lblNetMsg = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblRegist
            // 
            this.lblRegist.Location = new System.Drawing.Point(24, 288);
            this.lblRegist.Name = "lblRegist";
            this.lblRegist.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lblRegist.Size = new System.Drawing.Size(112, 23);
            this.lblRegist.TabIndex = 19;
            this.lblRegist.Text = "ライセンスキー";
            this.lblRegist.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblRegist.Visible = false;
            // 
            // tbRegist
            // 
            this.tbRegist.Location = new System.Drawing.Point(144, 288);
            this.tbRegist.MaxLength = 64;
            this.tbRegist.Name = "tbRegist";
            this.tbRegist.PasswordChar = '*';
            this.tbRegist.TabIndex = 18;
            this.tbRegist.Text = "";
            this.tbRegist.Visible = false;
            // 
            // linkLabel1
            // 
            this.linkLabel1.Location = new System.Drawing.Point(16, 232);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(224, 16);
            this.linkLabel1.TabIndex = 15;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "最新のアプリケーション情報";
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // label1
            // 
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label1.Location = new System.Drawing.Point(8, 72);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(328, 152);
            this.label1.TabIndex = 10;
            // 
            // btnLogin
            // 
            this.btnLogin.BackColor = System.Drawing.Color.LightBlue;
            this.btnLogin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLogin.Location = new System.Drawing.Point(256, 256);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new System.Drawing.Size(75, 32);
            this.btnLogin.TabIndex = 9;
            this.btnLogin.Text = "ログイン";
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // tbPass
            // 
            this.tbPass.Location = new System.Drawing.Point(144, 320);
            this.tbPass.MaxLength = 64;
            this.tbPass.Name = "tbPass";
            this.tbPass.PasswordChar = '*';
            this.tbPass.TabIndex = 12;
            this.tbPass.Text = "";
            this.tbPass.Visible = false;
            // 
            // lblNickname
            // 
            this.lblNickname.Location = new System.Drawing.Point(24, 256);
            this.lblNickname.Name = "lblNickname";
            this.lblNickname.Size = new System.Drawing.Size(112, 16);
            this.lblNickname.TabIndex = 21;
            this.lblNickname.Text = "ニックネーム";
            this.lblNickname.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbNickname
            // 
            this.tbNickname.Location = new System.Drawing.Point(144, 256);
            this.tbNickname.MaxLength = 64;
            this.tbNickname.Name = "tbNickname";
            this.tbNickname.TabIndex = 20;
            this.tbNickname.Text = "";
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(256, 296);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 32);
            this.btnCancel.TabIndex = 22;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 56);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(232, 16);
            this.label2.TabIndex = 23;
            this.label2.Text = "システムメッセージ、及びサーバーメッセージ：";
            this.label2.Click += new System.EventHandler(this.label2_Click);
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
            this.label4.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label4.Location = new System.Drawing.Point(200, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(88, 16);
            this.label4.TabIndex = 24;
            this.label4.Text = "バージョン";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblVersion
            // 
            this.lblVersion.BackColor = System.Drawing.Color.Transparent;
            this.lblVersion.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
            this.lblVersion.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblVersion.Location = new System.Drawing.Point(296, 0);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(40, 16);
            this.lblVersion.TabIndex = 25;
            this.lblVersion.Text = "x.xx";
            this.lblVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblNetMsg
            // 
            this.lblNetMsg.Location = new System.Drawing.Point(8, 16);
            this.lblNetMsg.Name = "lblNetMsg";
            this.lblNetMsg.Size = new System.Drawing.Size(328, 32);
            this.lblNetMsg.TabIndex = 23;
            this.lblNetMsg.Text = "このログイン処理が滞る場合、6310ポートの開放処理が必要と推測されますのでマニュアル参照願います。";
            // 
            // Login
            // 
            this.AcceptButton = this.btnLogin;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.ClientSize = new System.Drawing.Size(352, 349);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                           this.label4,
                                                                           this.lblVersion,
                                                                           this.btnCancel,
                                                                           this.lblNickname,
                                                                           this.tbNickname,
                                                                           this.lblRegist,
                                                                           this.tbRegist,
                                                                           this.linkLabel1,
                                                                           this.label1,
                                                                           this.btnLogin,
                                                                           this.tbPass,
                                                                           this.label2,
                                                                           this.lblNetMsg});
            this.Name = "Login";
            this.TopMost = true;
            this.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// Hides the nickname, password and license inputs and the cancel button after a failure,
        /// leaving the message label, the login button and the link, so the only step left is to
        /// abort.
        /// </summary>
        private void InvisibleObjectsOnError(bool doUseLink)
        {
            tbPass.Visible = false;
            tbRegist.Visible = false;
            lblRegist.Visible = false;
            tbNickname.Visible = false;
            lblNickname.Visible = false;
            btnCancel.Visible = false;
        }

        // ama-info.cgi?sv=VersionString を呼び出す
        private void AccessVpInfo()
        {
            string url;
            WebResponse objRes = null;

            string isNetStr;
            // The server receives net=1 or net=0; any isNet value other than 1 is sent as 0.
            if( config.isNet == 1 ) {
		isNetStr = "1";
	    } else {
		isNetStr = "0";
	    }

            // Example: with swVer "123" and isNet 1, the request ends in
            // ama-info.cgi?sv=123&nb=1&net=1.
            url = config.lcsSvrCgi + "ama-info.cgi?sv=" + config.swVer + "&nb=1&net=" + isNetStr;

            try {
                // Adjusting WebRequest object.
                start.DebugPrint("AccessVpInfo-URL:" + url);
                Console.WriteLine("AccessVpInfo-URL:{0}", url);
                WebRequest objReq = WebRequest.Create(url);

                // A 10-second timeout applies only in Normal mode; other modes keep WebRequest's
                // default.
                if( config.netCtrl == visibleMode.Normal ) {
                    objReq.Timeout = 10000;
                }

                // Getting response.
                objRes = objReq.GetResponse();
                Stream st = objRes.GetResponseStream();

                // Encoding is shift-jis
                Encoding enc = System.Text.Encoding.GetEncoding("shift-jis");

                // isRecord is true only between a VP-REP line and VP-END, so lines outside that
                // block are ignored; a later VP-REP line overwrites the code.
                bool isRecord = false;
                StreamReader sr = new StreamReader(st, enc);
                while (sr.Peek() > -1) {
                    string lineStr = sr.ReadLine();
                    start.DebugPrint("AccessVpInfo-Resp:" + lineStr);
                    Console.WriteLine("AccessVpInfo-Resp:{0}", lineStr);

                    if (lineStr.StartsWith("VP-REP=0")) {
                        isRecord = true;
                        vpInfoRetCode = 0;
                    } else if (lineStr.StartsWith("VP-REP=1")) {
                        isRecord = true;
                        vpInfoRetCode = 1;        // エラーで終了するケース
                    } else if (lineStr.StartsWith("VP-END")) {
                        isRecord = false;
                    } else {
                        if (isRecord) {
                            string[] resStrings = lineStr.Split('\\');
                            // Lines without exactly three backslash-separated fields are skipped.
                            // The first field is converted but not kept, so a non-numeric value
                            // throws and lands in the catch block with code -1.
                            if (resStrings.Length == 3) {

                                // ついで最新バージョンの確認
                                Convert.ToInt32(resStrings[0]);

                                // 最後に、DBサーバから、メッセージ
                                if( resStrings[1] != "" && IsWebUrl(resStrings[1]) ) {
                                    vpInfoAppBaseUrl = resStrings[1];
                                }
                                Console.WriteLine("ama-info.cgi vpInfoAppBaseUrl:'{0}'", vpInfoAppBaseUrl);
                                // Each record line overwrites the message, so the last one wins.
                                vpInfoRetMsg = resStrings[2];
                            }
                        }
                    }
                }

                // With no VP-REP line the code stays -999 and neither branch runs, leaving label1
                // unchanged and the inputs as they were.
                if (vpInfoRetCode == 0) {
                    if( config.isNet == 1 ) {
                        label1.Text = "ニックネームを入力してご利用ください。" + vpInfoRetMsg;
                        tbPass.Text = config.registeredPass;

                        // 次へ is one of the two captions btnLogin_Click treats as a login request.
                        btnLogin.Text = "次へ";
                    } else {
                        label1.Text = vpInfoRetMsg;
                        tbPass.Text = config.registeredPass;
	            }
                } else if (vpInfoRetCode == 1) {
                    label1.ForeColor = System.Drawing.Color.Red;
                    label1.Text = vpInfoRetMsg;
                    // P2P中止 makes the next click warn and close the dialog.
                    btnLogin.Text = "P2P中止";
                    InvisibleObjectsOnError(true);
                }
            } catch( Exception ) {
                    // Any exception from the request or the parsing ends here; the message box
                    // appears only when isNetAccess is set, but the inputs are hidden in both
                    // cases.
                    vpInfoRetCode = -1;
                    start.DebugPrint("エラーURL:" + url);
                    if( config.isNetAccess ) {
	                label1.ForeColor = System.Drawing.Color.Red;
	                label1.Text = "エラー。要求された URL は、見つからないか、形式が正しくありませんでした";
	                MessageBox.Show(label1.Text, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    Console.WriteLine("AccessVpInfo-ERROR");
	            btnLogin.Text = "P2P中止";
	            InvisibleObjectsOnError(false);
            } finally {
                // Closing
                if( objRes != null ) {
	                objRes.Close();
                }
            }
            start.DebugPrint("ダイアログMsg=" + label1.Text);
        }

        /// <summary>
        /// True only for an absolute URI whose scheme is http or https; relative paths and other
        /// schemes such as file: are rejected.
        /// </summary>
        private static bool IsWebUrl(string s)
        {
            Uri u;
            return Uri.TryCreate(s, UriKind.Absolute, out u)
                && (u.Scheme == Uri.UriSchemeHttp || u.Scheme == Uri.UriSchemeHttps);
        }

        /// <summary>
        /// Checks a 12-character key laid out as 1357, three two-digit numbers, then a two-digit
        /// sum of those numbers. The second number must be 0 to 12 and the third 0 to 31; the first
        /// has no range. Example: 135701020306 gives 1+2+3=6, matching the last field 06, so it
        /// passes. A sum above 99 can never match, and any non-numeric field makes Convert.ToInt32
        /// throw, so the catch returns false.
        /// </summary>
        public bool isGoodRegistKey(string key) {
            try {
                if (key == null)
                    return false;

                // キーが12ケタ
                if (key.Length != 12)
                    return false;

                // 先頭が1357かどうか
                if (key.Substring(0, 4) != "1357")
                    return false;

                int val1 = Convert.ToInt32(key.Substring(4, 2));

                int val2 = Convert.ToInt32(key.Substring(6, 2));
                if (val2 < 0 || 12 < val2)
                    return false; 

                int val3 = Convert.ToInt32(key.Substring(8, 2));
                if (val3 < 0 || 31 < val3)
                    return false;

                // 最後がキーになっているか
                int keyc = Convert.ToInt32(key.Substring(10, 2));
                Console.WriteLine("valcs = {0}, your value= {1}", val1 + val2 + val3, keyc);
                if (keyc != val1 + val2 + val3)
                    return false;

                return true;
            } catch {
                return false;
            }
        }

        // ama-pass.cgi?id=Account&pass=Password&sv=VersionString を呼び出す
        private void AccessVpPass()
        {
            string url;
            WebResponse objRes = null;
            string passRetMsg = "";

            // いらん文字が入ったような場合は、やり直してもらう

            if ( tbNickname.Text == "") {
               label1.ForeColor = System.Drawing.Color.Red;
               label1.Text = "エラー。入力項目に不足があります。";
              this.vpPassRetCode = 50;
              return;
            }

            // Rejects a name that matches an existing file in the working directory, or that
            // contains a slash or backslash, because the next step creates and deletes a file with
            // exactly that name.
            if (System.IO.File.Exists(tbNickname.Text) || tbNickname.Text.IndexOf('/') >= 0 || tbNickname.Text.IndexOf('\\') >= 0) {
                label1.ForeColor = System.Drawing.Color.Red;
                label1.Text = "エラー。ニックネームに使用してはならない文字が含まれています。特殊記号を用いないでください。";
                this.vpPassRetCode = 50;
                return;
            }

            StreamWriter objFile = null;
            try {
                // Creating and then deleting a file named after the nickname tests whether it is a
                // valid file name; invalid characters make the constructor throw, and the name is
                // rejected.
                objFile = new StreamWriter(tbNickname.Text);
                objFile.Close();

                System.IO.File.Delete(tbNickname.Text);
            } catch {
                // objFile is null when the constructor itself threw, so cleanup runs only if the
                // file was created and a later step failed.
                if (objFile != null) {
                    objFile.Close();

                    System.IO.File.Delete(tbNickname.Text);
                }

                label1.ForeColor = System.Drawing.Color.Red;
                label1.Text = "エラー。ニックネームに使用してはならない文字が含まれています。特殊記号を用いないでください。";
                this.vpPassRetCode = 50;
                return;
            }

            string isNetStr;
            if( config.isNet == 1 ) {
		isNetStr = "1";
	    } else {
		isNetStr = "0";
	    }

            // ニックネームはURLエンコードする
            Encoding enc = System.Text.Encoding.GetEncoding("shift-jis");
                // Only the nickname is URL-encoded, as Shift-JIS bytes, so Japanese names reach
                // the script as percent escapes; the password and license key are appended as
                // typed.
                string nickEnc = System.Web.HttpUtility.UrlEncode(tbNickname.Text, enc);

            url = config.lcsSvrCgi + "ama-pass.cgi?id=" + nickEnc + "&pass=" + tbPass.Text + "&sv=" + config.swVer + "&net=" + isNetStr + "&reg=" + tbRegist.Text;
            // This copy replaces pass and reg with *** and is the only form of the URL written to
            // the debug log and the console.
            string logUrl = config.lcsSvrCgi + "ama-pass.cgi?id=" + nickEnc + "&pass=***&sv=" + config.swVer + "&net=" + isNetStr + "&reg=***";

            try {
                // Adjusting WebRequest object.
                start.DebugPrint("AccessVpPass-URL:" + logUrl);
                Console.WriteLine("AccessVpPass-URL:{0}", logUrl);
                WebRequest objReq = WebRequest.Create(url);

                // Getting response.
                objRes = objReq.GetResponse();
                Stream st = objRes.GetResponseStream();

                // Encoding is shift-jis
                enc = System.Text.Encoding.GetEncoding("shift-jis");

                bool isRecord = false;
                StreamReader sr = new StreamReader(st, enc);
                while (sr.Peek() > -1) {
                    string lineStr = sr.ReadLine();
                     start.DebugPrint("AccessVpPass-Resp:" + lineStr);
                    Console.WriteLine("AccessVpPass-Resp:{0}", lineStr);

                    if (lineStr.StartsWith("VP-REP=0")) {
                        isRecord = true;
                        vpPassRetCode = 0;
                    } else if (lineStr.StartsWith("VP-REP=1")) {
                        isRecord = true;
                        vpPassRetCode = 1;        // エラーで終了するケース
                    } else if (lineStr.StartsWith("VP-REP=2")) {
                        isRecord = true;
                        vpPassRetCode = 2;        // エラーで終了するケース
                    } else if (lineStr.StartsWith("VP-REP=3")) {
                        isRecord = true;
                        vpPassRetCode = 3;        // エラーで終了するケース
                    } else if (lineStr.StartsWith("VP-REP=4")) {
                        isRecord = true;
                        vpPassRetCode = 4;        // エラーで終了するケース
                    } else if (lineStr.StartsWith("VP-END")) {
                        isRecord = false;
                    } else {
                        if (isRecord) {
                            string[] resStrings = lineStr.Split('\\');
                            // Record fields are the days left, a message, and a value stored in
                            // config.myInetAddr; on success the message is put into tbPass.
                            if (resStrings.Length == 3) {
                                // 有効期限残り日数
                                vpPassExpireLeftDays = resStrings[0];

                                passRetMsg = resStrings[1];
                                config.myInetAddr = resStrings[2];
                            }
                        }
                    }
                }

                // On code 0 the reply message sits in tbPass, which btnLogin_Click later saves to
                // config.registeredPass; the expiry note is added unless the days left are 99999.
                if (vpPassRetCode == 0) {
                    isFail = 0;
                    label1.ForeColor = System.Drawing.Color.Black;
                    tbPass.Text = passRetMsg;
                    label1.Text = "成功。ログインに成功しました。";
                    if( vpPassExpireLeftDays == "99999" ) {
                        label1.Text  = label1.Text;
                    } else {
                        label1.Text  = label1.Text + "このアカウントの有効期限は、残り" + vpPassExpireLeftDays + "日です。正式利用するためには下記、【最新のアプリケーション情報】を参照してください。なお、テスト期間中は有効期限をサーバで適宜変更する可能性がありますのでご注意ください。";
                        label1.ForeColor = System.Drawing.Color.Red;
                    }

                    tbPass.Visible = false;
                    // The license field is shown only when the user is neither registered nor on
                    // the free setting, so the next click can check the key.
                    if( config.isRegisted || config.isFree ) {
                        tbRegist.Visible = false;
                        lblRegist.Visible = false;
                    } else {
                        label1.Text  = label1.Text + RM.l.GetString("LOGIN_LIMIT_MSG");
                        tbRegist.Visible = true;
                        lblRegist.Visible = true;
                    }
                    tbNickname.Visible = false;
                    lblNickname.Visible = false;
                    btnCancel.Visible = false;
                    btnLogin.Text = "OK";
                } else if (vpPassRetCode == 1) {
                    label1.ForeColor = System.Drawing.Color.Red;
                    label1.Text = "エラー。入力項目に誤りがあります。";
                    // Code 1 keeps the nickname field visible but still switches the button to
                    // P2P中止.
                    tbPass.Text = "";
                    btnLogin.Text = "P2P中止";
                    btnCancel.Visible = false;
                } else if (vpPassRetCode == 2) {
                    label1.ForeColor = System.Drawing.Color.Red;
                    label1.Text = "エラー。ログインが許可されませんでした。アカウント『" + tbNickname.Text + "』が既にあるか、もしくは認証に失敗しました。";
                    tbPass.Text = "";
                    // Code 2 also clears the saved nickname in config.
                    config.nickName = "";
                    btnLogin.Text = "P2P中止";
                    btnCancel.Visible = false;
                    InvisibleObjectsOnError(true);
                } else if (vpPassRetCode == 3) {
                    label1.ForeColor = System.Drawing.Color.Red;
                    label1.Text = "エラー。アカウントの有効期限が過ぎました。正式利用するためには下記、【最新のアプリケーション情報】を参照してください。";
                    btnLogin.Text = "P2P中止";
                    InvisibleObjectsOnError(true);
                } else if (vpPassRetCode == 4) {
                    label1.ForeColor = System.Drawing.Color.Red;
                    label1.Text = "あなたのPCの6310ポートがネット側からアクセスできません。ファイヤーウオールの調整が必要です。";
                    btnLogin.Text = "P2P中止";
                    InvisibleObjectsOnError(true);
                }
            } catch ( Exception ) {
                // Unlike AccessVpInfo, this error box is shown whatever isNetAccess is.
                vpPassRetCode = -1;
                start.DebugPrint("エラーURL:" + logUrl);
                label1.ForeColor = System.Drawing.Color.Red;
                label1.Text = "エラー。要求された URL は、見つからないか、形式が正しくありませんでした。その他の可能性としては、あなたのPCの6310ポートがネット側からアクセスできない可能性があります。その場合、ファイヤーウオールの調整が必要です。";
                MessageBox.Show(label1.Text, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
                btnLogin.Text = "P2P中止";
                InvisibleObjectsOnError(false);
            } finally {
                // Closing
                if (objRes != null) {
                    objRes.Close();
                }
            }

        }

        public DialogResult ShowMyDialog(Start start)
        {
            // start is stored first because AccessVpInfo logs through it.
            this.start = start;

	    // swVer "123" shows as 1.23; swVer needs at least three characters or Substring throws.
	    lblVersion.Text  = config.swVer.Substring(0, 1) + "." + config.swVer.Substring(1, 2);
            linkLabel1.Visible = true;
            tbNickname.Text = this.config.nickName;
	    tbRegist.Text = config.registKey;
            // The info request runs synchronously before the form is shown, so a slow server
            // delays the dialog, by up to the 10-second timeout in Normal mode.
            this.AccessVpInfo();

            // A nickname already saved in config cannot be edited.
            if (tbNickname.Text.Length > 0) { tbNickname.Enabled = false; } else { tbNickname.Enabled = true; }

            // For a non-free setup this block overrides the visibility AccessVpInfo chose, even
            // after an error, and resets the caption to OK.
            if (!config.isFree) {
                tbNickname.Text = config.nickName;

                if (!config.isRegisted) {
                    label1.Text = label1.Text + RM.l.GetString("LOGIN_LIMIT_MSG");
                }

                if (config.isNetAccess) {
                    tbNickname.Visible = true;
                    lblNickname.Visible = true;
                    lblNetMsg.Visible = true;
                } else {
                    tbNickname.Visible = false;
                    lblNickname.Visible = false;
                    lblNetMsg.Visible = false;
                }
                tbPass.Visible = false;
                if (config.isRegisted) {
                    tbRegist.Visible = false;
                    lblRegist.Visible = false;
                } else {
                    tbRegist.Visible = true;
                    lblRegist.Visible = true;
                }
                btnCancel.Visible = true;
                btnLogin.Text = "OK";
            }

            if (vpInfoAppBaseUrl != "") {
                // A base ending in app/ with swVer 123 gives app/ama-info123.html; no separator is
                // added, so the base has to end with a slash.
                vpInfoAppInfoUrl = vpInfoAppBaseUrl + "ama-info" + config.swVer + ".html";
            } else {
                vpInfoAppInfoUrl = config.initialHomeUrl;
            }
            Console.WriteLine("vpInfoAppBaseUrl:'{0}'", vpInfoAppBaseUrl);
            Console.WriteLine("vpInfoAppInfoUrl:'{0}'", vpInfoAppInfoUrl);

            return this.ShowDialog();
        }

        private void btnLogin_Click(object sender, System.EventArgs e)
        {
            // The caption is the state: ログイン or 次へ sends the login request, P2P中止 aborts, and any
            // other caption finishes the dialog.
            if (btnLogin.Text == "ログイン" || btnLogin.Text == "次へ") {
                this.AccessVpPass();
                if (!config.isFree) {
                    // For non-free setups the caption is replaced after each login attempt,
                    // overwriting what AccessVpPass set, so the next click takes the else branch
                    // unless this resource string equals ログイン or 次へ.
                    btnLogin.Text = RM.l.GetString("LOGIN_BTNLOGIN_REGKEY");
                } else {
                   
                    // Free setups keep the caption AccessVpPass chose: OK on code 0, P2P中止 on a
                    // server or network failure, or the unchanged login caption after a local
                    // nickname rejection, which allows a retry.
                    return;
                }
            } else {
              if (btnLogin.Text == "P2P中止") {
                  MessageBox.Show("キャンセルすると、P2Pネット交換することはできません。終了後、問題を解決して、再度ご利用下さい。", "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                  this.Close();
                  return;
              }
                // Free setups save the nickname and the returned password only on success, then
                // close.
                if (config.isFree) {
                    if( this.vpPassRetCode == 0 ) {
                        this.config.nickName = tbNickname.Text;
                        this.config.registeredPass = tbPass.Text;
                    }
                    this.Close();
                } else if (!config.isRegisted) {
                    // A valid key marks the config as registered and stores the key; an invalid
                    // one only warns, and the dialog can still close below.
                    if (isGoodRegistKey(tbRegist.Text)) {
                        this.config.isRegisted = true;
                        this.config.registKey = tbRegist.Text;
                            
                        MessageBox.Show(RM.l.GetString("LOGIN_LICENSE_PASS_MSG"), RM.l.GetString("MSGBOX_TITLEBAR_INFO"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    } else {
                        config.isRegisted = false;
                        MessageBox.Show(RM.l.GetString("LOGIN_LICENSE_NOTPASS_MSG"), RM.l.GetString("MSGBOX_TITLEBAR_WARN"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }

                // A successful login under isNetAccess saves the credentials and sets
                // isNetConnected before closing.
                if (this.config.isNetAccess && vpPassRetCode == 0) {
                    this.config.nickName = tbNickname.Text;
                    this.config.registeredPass = tbPass.Text;
                    this.config.isNetConnected = true;
                    this.Close();
                }

                // -999 means AccessVpPass never ran, so a first OK under isNetAccess sends the
                // login and keeps the dialog open to show the result.
                if(this.config.isNetAccess && vpPassRetCode == -999 ){
		    this.AccessVpPass();
		    return;
		}

                // Every other path through this branch closes the dialog, including a failed login
                // code or a rejected key.
                this.Close();
            }
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            if( config.isNetAccess ) {
                MessageBox.Show("キャンセルすると、P2Pネット交換することはできません。終了後、再度起動し、ニックネームをいれ続行して下さい。", "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            } else {
                MessageBox.Show(RM.l.GetString("LOGIN_LICENSE_LIMIT_MSG"), RM.l.GetString("MSGBOX_TITLEBAR_WARN"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // Setting DialogResult on a modal form closes it, so no Close call is needed; the
            // warning text depends on isNetAccess.
            this.DialogResult = DialogResult.Cancel;
        }

        private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // ShowMyDialog fixes this URL before the form is shown; Process.Start hands it to the
            // shell, which opens it with the default handler.
            System.Diagnostics.Process.Start(vpInfoAppInfoUrl);
            linkLabel1.LinkVisited = true;
        }

        private void label2_Click(object sender, System.EventArgs e)
        {
        }
    }
}
