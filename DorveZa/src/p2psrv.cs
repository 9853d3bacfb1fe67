/*
 * Serves the peer-to-peer protocol on TCP port 6310: StartListening keeps one accept pending at a
 * time, and each accepted socket goes to a thread-pool worker that reads one command byte. Command
 * 1 answers with the local protocol version; command 2 sends a requested file range, in the order
 * P2PComm.GetFile and GetFileWithQ expect. Upload permission checks run through Start.addNumUpload
 * on the form's thread. Each connection is closed after its one command.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DorveZa;
using System.Resources;

namespace DorveZa {
	/// <summary>
	/// 非同期のためのコールバックデータを保持する。
	/// </summary>
	public class StateObject {
		// 受信バッファ
		public const int BufferSize = 1024;
		public byte[] buffer = new byte[BufferSize];
		public StringBuilder sb = new StringBuilder();
		public Socket workSocket = null;
	} // end of class StateObject

    /// AsyncCallback を利用する
    public class AsyncParam {
        public Socket listener = null;
        public Socket handler = null;
        public Start startFrm = null;
    }
	/// <summary>
	/// メインサーバの受信スレッド
	/// </summary>
	public class p2psrv{
        /// <summary>
        /// Matches Start.addNumUpload so it can be passed to BeginInvoke.
        /// </summary>
        public delegate addNumUpReturn MyDelegate(int val, string nickname, string fname);
        
        public static String cmdMsg = null;

		/// <summary>
		/// Signalled by AcceptCallback so StartListening can post the next BeginAccept; reset
		/// before each one.
		/// </summary>
		public static ManualResetEvent allDone =
			new ManualResetEvent(false);
		
        /**
         *  ファイル転送数を表示する。
         */
        private static addNumUpReturn RefreshUpVal(Start startFrm, 
            int addVal, string nickname, string fname) {
            
            // Runs startFrm.addNumUpload on the form's thread and waits for it. GetFileResp passes
            // 1 before a type "1" transfer, -1 after it, and 0 for type "0". Any exception yields
            // null, which GetFileResp turns into size -1 when it reads permitUpload.
            addNumUpReturn aretVal = null;

            try {

                MyDelegate d = null;
                d = new MyDelegate(startFrm.addNumUpload);
                object[] o = { addVal, nickname, fname };
                IAsyncResult ar = startFrm.BeginInvoke(d, o);
                ar.AsyncWaitHandle.WaitOne();
                if (ar.IsCompleted){
                    aretVal = (addNumUpReturn)startFrm.EndInvoke(ar);
                }
            } catch {
                aretVal = null;
            }

            return aretVal;
        }
        /// <summary>
        /// Overload passing 0 as addVal.
        /// </summary>
        private static addNumUpReturn RefreshUpVal(Start startFrm, string nickname, string fname){
            return RefreshUpVal(startFrm, 0, nickname, fname);
        }

		public static void StartListening(Start startFrm) {
			// Data buffer for incoming data.
			byte[] bytes = new Byte[1024];

			// Establish the local endpoint for the socket.
			// The DNS name of the computer
			IPHostEntry ipHostInfo;
			// Binds to the first address the host name resolves to, not to every interface.
			string hostName = Dns.GetHostName();
			ipHostInfo = Dns.Resolve(hostName);
			IPAddress ipAddress = ipHostInfo.AddressList[0];

			IPEndPoint localEndPoint = 
				new IPEndPoint(ipAddress, 6310);

			// Create a TCP/IP socket.
			Socket listener = new Socket( AddressFamily.InterNetwork,
				SocketType.Stream, ProtocolType.Tcp );

            try {
				// Bind the socket to the local endpoint and listen for incoming connections.
				listener.Bind(localEndPoint);
				listener.Listen(100);

				// Loops until an exception; each pass blocks on allDone, so only one BeginAccept
				// is outstanding while earlier sessions run on pool threads.
				while (true) {
					// Set the event to nonsignaled state.
					allDone.Reset();

                    // A fresh AsyncParam per accept; AcceptCallback copies it into a new one
                    // rather than adding the handler to this one.
                    AsyncParam ap = new AsyncParam();
                    ap.listener = listener;
                    ap.startFrm = startFrm;

					// Start an asynchronous socket to listen for connections.
					Console.WriteLine("SVR:{0}({1}) is waiting for a connection...", hostName, ipAddress);
					listener.BeginAccept( 
						new AsyncCallback(AcceptCallback), ap);
                    allDone.WaitOne();
				}
			} catch (Exception e) {
				Console.WriteLine( e.ToString());
			}
			// Reached only after an exception, then waits for console input.
			Console.WriteLine("\nHit enter to continue...");     
			Console.Read(); 
		}

        /// <summary>
        /// Server half of command 1: reads the client's version string without comparing it,
        /// replies command byte 1 and its own version, then closes.
        /// </summary>
        private static void CheckDestResp(P2PComm comm){

            // command receive
            string msg = comm.ReceiveString();
            Console.WriteLine("Command 1 received : {0}", msg);
            comm.SendCmdNum(1);
            comm.SendString(A_MV_ALBUM.protocolVer);
            comm.Close();
        }

        /// <summary>
        /// Server half of command 2: reads type, path and nickname, replies with the file size or a
        /// negative code, then serves one byte range. The finally block closes the socket and file
        /// however the peer behaves, and for type "1" from a nickname without the fixed prefix
        /// passes -1 to addNumUpload.
        /// </summary>
        private static void GetFileResp(P2PComm comm, Start startFrm){

            // send back
            comm.SendCmdNum(2);

            addNumUpReturn aret;
            
            string typ = comm.ReceiveString(); // 0:registered file, 1:new file creation
            string fname = comm.ReceiveString();
            string nickname = comm.ReceiveString();
            Console.WriteLine("Command 2 received : {0}", fname);

            // send file size
            FileStream fs = null;
            long fileSize = -1;
            try {
                Console.WriteLine("SVR:{1} is opening {0}", fname, nickname);
                // Nicknames starting with this fixed literal skip the permission check and may
                // only read files that Start.isInsideAlbumFolder accepts.
                if (nickname.StartsWith("tsみんな")){
                    // THIS IS room image (アルバムフォルダ内に限る)
                    if (Start.isInsideAlbumFolder(fname)) {
                        fs = new FileStream(fname, System.IO.FileMode.Open,
                                            FileAccess.Read, FileShare.Read);
                        fileSize = fs.Length;
                    } else {
                        fileSize = -3; // 公開していない
                    }
                } else {
                    if (typ == "0") {
                        aret = RefreshUpVal(startFrm, nickname, fname);
                    } else {
                        aret = RefreshUpVal(startFrm, 1, nickname, fname);
                    }
                    // A null aret throws here, and the catch below reports -1.
                    if (aret.permitUpload == -1) {
                        fileSize = -3; // 公開していない
                    } else if (aret.permitUpload == -2) {
                        fileSize = -2; // 同時接続数超過
                    } else { 
                        fs = new FileStream(fname, System.IO.FileMode.Open,
                            FileAccess.Read, FileShare.Read);
                        fileSize = fs.Length;
                    }
                }
            } catch {
                fileSize = -1;
            }
    
            // 途中で相手が切断しても、接続とファイルを閉じ、Upload数を戻す
            try {
                comm.SendString(fileSize.ToString());
                // With a negative size the client still sends two strings and waits for one reply,
                // so they are read and answered to keep the exchange aligned.
                if (fileSize < 0){
                    comm.ReceiveString();
                    comm.ReceiveString();
                    comm.SendString("0"); 
                } else {

                    // receive file postion to be read in
                    try {
                        // get pos and nBytes
                        string msg = comm.ReceiveString();
                        long offset = Convert.ToInt64(msg);
                        msg = comm.ReceiveString();
                        long bytesToRead = Convert.ToInt64(msg);

                        // Rejects ranges that start at or past the end or run past it: for a
                        // 1,000-byte file, offset 900 with length 100 passes and length 101 gets
                        // "-1". An empty file always fails, since no offset is below 0.
                        if (0 <= offset && offset < fileSize && (offset + bytesToRead) <= fileSize){

                            // send length
                            comm.SendString(bytesToRead.ToString());

                            fs.Position = offset;
                            long totalByteRead = 0;

                            byte[] buff = new byte[65536]; // read seq
                            while (totalByteRead < bytesToRead){
                                int reqBytes = (int)((bytesToRead - totalByteRead) > buff.Length 
                                                             ? buff.Length : bytesToRead-totalByteRead);
                                fs.Read(buff, 0, reqBytes);
                                comm.SendBytes(buff, reqBytes);
                                totalByteRead += reqBytes;
                                // Sleeping 20 ms after each chunk keeps the rate at most 65,536
                                // bytes per 20 ms, about 3.2 MB per second.
                                System.Threading.Thread.Sleep(20);
                            }
                        } else {
                            comm.SendString("-1");
                        }
                    } catch {; /* nop */ }
                }
            } finally {
                comm.Close();
                if (fs != null){
                    fs.Close();
                }

                if (! nickname.StartsWith("tsみんな") && typ == "1"){
                    RefreshUpVal(startFrm, -1, nickname, fname);
                }
            }
        }

        /// <summary>
        /// Runs on a pool thread per connection with a 120-second receive timeout; the first byte
        /// selects the command, and any other value, including the 0 a timeout gives, just closes.
        /// </summary>
        private static void startComm(Object obj) {

			// Data buffer for incoming data.
			byte[] bytes = new Byte[1024];
            AsyncParam ap = (AsyncParam)obj;
            Socket listener = ap.listener;
            Socket handler = ap.handler;
            P2PComm comm = new P2PComm();
            comm.SetSocketHandler(handler, 120);
            try {
                byte cmdnum = comm.RecvCmdNum();
                if (cmdnum == 1) {
                    CheckDestResp(comm);
                } else if (cmdnum == 2){
                    GetFileResp(comm, ap.startFrm);
                } else {
                    comm.Close();
                }
            }catch (Exception  e) {
                Console.WriteLine(e.ToString()); 
                comm.Close();
            }
        }

        /// <summary>
        /// Sets allDone first so the listening loop posts the next accept at once, then completes
        /// this one and queues the session with its own AsyncParam holding the new socket.
        /// </summary>
        public static void AcceptCallback(IAsyncResult ar) {
            allDone.Set();

            AsyncParam ap = (AsyncParam)(ar.AsyncState);
            AsyncParam apx = new AsyncParam();
            apx.listener = ap.listener;
            apx.handler = apx.listener.EndAccept(ar);
            apx.startFrm = ap.startFrm;
            ThreadPool.QueueUserWorkItem(new WaitCallback(startComm), apx);
        }
    }
	
}
