/*
 * Wraps one TCP socket and frames the peer-to-peer protocol on it: single-byte command numbers,
 * strings sent as an eight-digit ASCII byte count followed by UTF-8 bytes, and raw byte runs. The
 * socket comes from Connect on the client side or from SetSocketHandler on the server side, and
 * must be set before any send or receive. CheckDest, GetFile and GetFileWithQ run the client half
 * of commands 1 and 2, whose server half is in p2psrv, so each send here pairs with a receive
 * there in the same order. Receives wait at most the stored timeout, kept in microseconds for
 * Socket.Select.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;

namespace DorveZa {
    /// <summary>
    ///  P2P用ソケット通信クラス。
    ///  p2psrv.cs, p2pcli.cs で使用されている。
    /// </summary>
    public class P2PComm {

        /// <summary>
        /// The single socket every send and receive uses; null until Connect or SetSocketHandler
        /// assigns it.
        /// </summary>
        private Socket hdl = null;
        /// <summary>
        /// Select timeout in microseconds; the default 60,000,000 is 60 seconds, and both setters
        /// recompute it from seconds.
        /// </summary>
        private int timeout = 60000000;
        
        public P2PComm(){
        }

        /// <summary>
        /// Adopts an already accepted socket, as p2psrv does with 120 seconds, which becomes
        /// 120,000,000 microseconds.
        /// </summary>
        public void SetSocketHandler(Socket handler, int timeOutSec){
            hdl = handler;
            timeout = timeOutSec * 1000 * 1000;
        }

        /// <summary>
        /// Opens a new IPv4 TCP connection into hdl and reports success as a bool instead of
        /// throwing; when the connect fails, the new socket is closed before returning false.
        /// </summary>
        public bool Connect(string ipaddr, int portNum, int timeOutSec){

            // Data buffer for incoming data.
            byte[] bytes = new Byte[1024];

            // Connect to a remote device.
            timeout = timeOutSec * 1000 * 1000;
            try {
                IPAddress ipAddress = IPAddress.Parse(ipaddr);
                IPEndPoint remoteEP = new IPEndPoint( ipAddress, portNum);
                // Create a TCP/IP  socket.
                hdl = new Socket( AddressFamily.InterNetwork,
                                                    SocketType.Stream, ProtocolType.Tcp );

                // Connect the socket to the remote endpoint. Catch any errors.
                try {
                    hdl.Connect(remoteEP);
                    Console.WriteLine("Socket connected to {0}",
                        hdl.RemoteEndPoint.ToString());
                    return true;
                    
                } catch (ArgumentNullException ane) {
                    Console.WriteLine("ArgumentNullException : {0}",ane.ToString());
                    hdl.Close();
                    return false;
                } catch (SocketException se) {
                    Console.WriteLine("SocketException : {0}",se.ToString());
                    hdl.Close();
                    return false;
                } catch (Exception e) {
                    Console.WriteLine("Unexpected exception : {0}", e.ToString());
                    hdl.Close();
                    return false;
                }
            } catch (Exception e) {
                // Reached when IPAddress.Parse rejects the text, since it does no name lookup, or
                // when the port is out of range; hdl then keeps its earlier value.
                Console.WriteLine( e.ToString());
                return false;
            }
        }

        /**
         * ソケットハンドル handler よりデータを byteArray へ格納する。
         * 最大 len だけ読み込む。実際読み込んだバイト数を返す。
         */
        public int ReceiveBytes( ref byte[] byteArray, int len){

            // Loops until len bytes have arrived, each pass waiting in Socket.Select for data and
            // then receiving at the running offset while len shrinks by what arrived. For len 8
            // arriving as 5 then 3 bytes, the second Receive writes at offset 5 and the loop stops
            // at 8. It returns a short count when Select times out or the peer closes, so callers
            // compare the result with what they asked for.
            int totalRecvBytes = 0;
            int lenTol = len;

            do {
                Socket[] slist = new Socket[1];
                slist[0] = hdl;
                // The one-element list is rebuilt each pass because Select edits it in place.
                Socket.Select(slist, null, null, timeout);
                if (slist[0] == null){ // timeout (Selectは受信可能でないソケットをリストから外す)
                    break;
                }
                int numBytes = hdl.Receive( byteArray, totalRecvBytes, len, 0);
                // A blocking Receive returning zero bytes means the peer shut down its sending
                // side.
                if (numBytes == 0){
                    break;
                }
                totalRecvBytes += numBytes;
                len -= numBytes;
            } while (totalRecvBytes != lenTol);

            return totalRecvBytes;
        }

        public string ReceiveString(){

            // One decoder serves both parts; the header is ASCII digits from SendString, so it
            // leaves no partial character behind for the body.
            Decoder decoder = Encoding.UTF8.GetDecoder();

            // サイズ8バイトのテキストを受け取る。
            byte[] recvheader = new byte[8];
            // The header holds the body length in bytes, e.g. "00000012" for a twelve-byte body.
            int recvBytesHeader = ReceiveBytes(ref recvheader, recvheader.Length);
            int charCountHeader = decoder.GetCharCount(recvheader, 0, recvBytesHeader);
            char[] charBufHeader = new char[charCountHeader];
            int charsDecodedHeader = decoder.GetChars(recvheader, 0, recvBytesHeader, charBufHeader, 0);
            string header = new string(charBufHeader, 0, charsDecodedHeader);

            // 文字列長をheaderから取得する。
            int strLength = Convert.ToInt32(header, 10);

            // 文字列長分の本文を受け取る。
            byte[] recvbody = new byte[strLength];
            // The length counts bytes, not characters, so multi-byte UTF-8 text decodes to fewer
            // chars than the header says.
            int recvBytesBody = ReceiveBytes(ref recvbody, recvbody.Length);
            int charCountBody = decoder.GetCharCount(recvbody, 0, recvBytesBody);
            char[] charBufBody = new char[charCountBody];
            int charsDecodedBody = decoder.GetChars(recvbody, 0, recvBytesBody, charBufBody, 0);

            string body = new string(charBufBody, 0, charsDecodedBody);
            return body;
        }
        /**
         * ソケットハンドラ handler より、byteArray を送る。
         * lenバイトを送る。実際送ったバイト数を返す。
         */
        public int SendBytes(byte[] byteArray, int len){
            // Hands the buffer to Send repeatedly, advancing the offset by each partial count; the
            // loop only exits on equality, so the result is always the requested len.
            int totalSentBytes = 0;
            int lenTol = len;

            do {
                int numBytes = hdl.Send( byteArray, totalSentBytes, len, 0 );
                totalSentBytes += numBytes;
                len -= numBytes;
            }while (totalSentBytes != lenTol);

            return totalSentBytes;
        }

        /**
         * 文字列の前に8バイトheaderをつける
         * char(文字列長)の配列をheaderとして、stringの前に送付する。
         */
        public void SendString(string msg){
            // The header counts UTF-8 bytes because the receiver reads that many bytes; "D8" pads
            // to eight digits, so 12 becomes "00000012", and a body must stay below 100,000,000
            // bytes to keep the header at the eight bytes ReceiveString reads.
            byte[] strbuf = Encoding.UTF8.GetBytes(msg);
            string header = (strbuf.Length ).ToString("D8");
            byte[] buffer = Encoding.ASCII.GetBytes(header);
            SendBytes(buffer, buffer.Length);
            SendBytes(strbuf, strbuf.Length);
        }

        /**
         * Close connection channel.
         */
        public void Close() {

            // Release the socket.
            try {
                // Shutdown before Close ends both directions; any failure, including hdl still
                // being null, is only logged, not passed to the caller.
                hdl.Shutdown(SocketShutdown.Both);
                hdl.Close();
            } catch (ArgumentNullException ane) {
                Console.WriteLine("ArgumentNullException : {0}",ane.ToString());
            } catch (SocketException se) {
                Console.WriteLine("SocketException : {0}",se.ToString());
            } catch (Exception e) {
                Console.WriteLine("Unexpected exception : {0}", e.ToString());
            }
        }

        /**
         * send BYTE cmd number
         */
        public void SendCmdNum(byte i){
            // The command travels as one raw byte, ahead of any string framing.
            byte[] x = new byte[1];
            x[0] = i;
            SendBytes(x, x.Length);
        }

        /**
         * receive BYTE cmd number
         */
        public byte RecvCmdNum(){
            // The array starts zeroed, so a timeout or closed peer yields 0, a value neither side
            // sends as a command; p2psrv's dispatcher closes the connection on it.
            byte[] x = new byte[1];
            ReceiveBytes(ref x, x.Length);
            return x[0];
        }
        /**
         * check proper server and return protocolVersion
         */
        public string CheckDest(){
            // Command 1 handshake: sends the local protocol version, reads the one-byte reply
            // without checking it, then returns the peer's version string. pVer keeps its initial
            // value when any step throws, since every exception is caught and logged.
            string pVer = "";
            try{
                SendCmdNum(1);
                SendString(A_MV_ALBUM.protocolVer);
                RecvCmdNum();
                pVer = this.ReceiveString();
            } catch (ArgumentNullException ane) {
                Console.WriteLine("ArgumentNullException : {0}",ane.ToString());
            } catch (SocketException se) {
                Console.WriteLine("SocketException : {0}",se.ToString());
            } catch (Exception e) {
                Console.WriteLine("Unexpected exception : {0}", e.ToString());
            }

            return (pVer);
        }

        /// <summary>
        /// Signature matching sap.ucTh.refreshAcq so it can be passed to ucTh.BeginInvoke.
        /// </summary>
        public delegate string MyDelegate(int max, int current);
        /// <summary>
        /// Runs refreshAcq on the thread that owns sap.ucTh and blocks until it finishes, returning
        /// its string; GetFileWithQ treats "STOP" as a cancel and passes negative maxVal values as
        /// failure codes. Any exception, including one from a null sap, yields null, so callers may
        /// pass a null sap.
        /// </summary>
        private string RefreshGui(startAcqParam sap, int maxVal, int curVal){
            object ret = null;
            try{
                MyDelegate d = null;
                d = new MyDelegate(sap.ucTh.refreshAcq);
                object[] o = { maxVal, curVal };
                IAsyncResult ar = sap.ucTh.BeginInvoke(d, o);
                ar.AsyncWaitHandle.WaitOne();
                if (ar.IsCompleted){
                    ret = sap.ucTh.EndInvoke(ar);
                }
            }catch{
                ret = null;
            }
            return (string)ret;
        }

        /// <summary>
        /// Client half of command 2 with progress and cancel. The server reads dest as its file
        /// path and name as the nickname. A negative size from the server, or one differing from
        /// dlSize, ends the exchange after the handshake strings below; otherwise the download
        /// resumes from the local file. Returns 0 when done, or -1 after reporting a negative code
        /// through RefreshGui.
        /// </summary>
        public int GetFileWithQ(string name, string dest, string local, long dlSize, startAcqParam sap){
            string msg;
            FileStream foreverStream = null;
            int maxVal = 0;
            string ret = "";
            try{
                SendCmdNum(2);
                RecvCmdNum();
                // "1" is the type for which the server passes 1 to addNumUpload at the start and
                // -1 when the session ends.
                SendString("1");
                SendString(dest);
                SendString(name);

                // サイズを受信する
                msg = ReceiveString();
                long fileSize = Convert.ToInt64(msg);
                // The server answers a negative size by reading two strings and replying one, so
                // two dummy strings are sent and one reply read to keep both sides in step. Server
                // codes -1 and -2 pass through to RefreshGui; any other negative is reported as
                // -3.
                if (fileSize < 0){

                    SendString("0");
                    SendString("0");
                    ReceiveString();
                    if (fileSize == -1){
                        RefreshGui(sap, -1, 0);
                    }else if (fileSize == -2){ // 同時接続数超過
                        RefreshGui(sap, -2, 0);
                    }else {
                        RefreshGui(sap, -3, 0);
                    }
                    return -1;
                }

                // The server has a valid size here and reads "0","0" as offset and length,
                // replying "0" for a nonempty file or "-1" for an empty one; either reply is read
                // and dropped.
                if (dlSize != fileSize){  // 転送したいサイズと違うならfail
                    SendString("0");
                    SendString("0");
                    ReceiveString();
                    RefreshGui(sap, -4, 0);
                    return -1;
                }

                // maxVal is the full server size, so progress is measured from the start of the
                // file even when resuming.
                if (sap != null){ maxVal = (int)fileSize; RefreshGui(sap, maxVal, 0); }
 
                // 前回の取得途中データサイズを調べる
                // ローカルファイルを作成し、サイズを調べる
                foreverStream = 
                    new FileStream(local, System.IO.FileMode.OpenOrCreate,
                                   FileAccess.Write, FileShare.None);
                // OpenOrCreate keeps an earlier partial download, and seeking to the end yields
                // its length.
                foreverStream.Position = foreverStream.Length;
                long offset = foreverStream.Position;

                // (offset/65536) -1 * 65536 で取得開始位置を決める
                long wOffset = offset / (65536);
                // Backs up one whole block before the last full 64 KiB boundary: a 200,000-byte
                // file gives 200000/65536 = 3, minus 1 = 2, so offset 131,072; any file under
                // 131,072 bytes restarts at 0.
                wOffset--;
                if (wOffset < 0){
                    wOffset = 0;
                }
                offset = wOffset * 65536;
                foreverStream.Position = offset;

                // サーバに取得開始位置と、更新バイト数を送る。
                SendString(offset.ToString());           // offset file position
                // The request covers what remains after offset, e.g. a 300,000-byte file from
                // offset 131,072 asks for 168,928 bytes.
                fileSize -= offset;
                SendString(fileSize.ToString());         // read bytes

                msg = ReceiveString();
                // The server echoes the length when offset and length lie inside its file, else
                // "-1"; a zero or negative reply skips the loop and the method returns 0.
                long bytesToRecv =  Convert.ToInt64(msg);

                if (bytesToRecv > 0){
                    long totalRecvBytes = 0;
                    byte[] buff = new byte[65536];

                    // recv remote svr file contents
                    while (totalRecvBytes < bytesToRecv){
                        // Each pass asks for at most one 64 KiB buffer, so 168,928 bytes arrive as
                        // 65,536, 65,536 and 37,856.
                        int reqBytes = 
                            (int)((bytesToRecv - totalRecvBytes) 
                              > buff.Length ? buff.Length : bytesToRecv-totalRecvBytes );
                        int numBytes = ReceiveBytes(ref buff, reqBytes);
                        // A short read means ReceiveBytes hit the timeout or a closed socket; the
                        // bytes already written stay in the file for a later resume.
                        if (numBytes != reqBytes){ // serverが落ちた？
                            Console.WriteLine(
                                "Server might be down.");
                            RefreshGui(sap, -6, 0);
                            if (foreverStream != null){
                                foreverStream.Close();
                            }
                            foreverStream = null;
                            return -1;
                        }
                        foreverStream.Write(buff, 0, numBytes);
                        totalRecvBytes += numBytes;

                        if (sap != null){
                            // Progress counts from the start of the server file, so bytes before
                            // offset count as already done.
                            int curVal = (int)offset + (int)totalRecvBytes;
                            ret = RefreshGui(sap, maxVal, curVal);
                            if (ret == "STOP") { // ユーザからキャンセルがあった。
                                if (foreverStream != null){
                                    foreverStream.Close();
                                }
                                foreverStream = null;
                                return -1;
                            }
                        }
                    }
                }

                if (foreverStream != null){
                    foreverStream.Close();
                }
                foreverStream = null;
                return 0;
            } catch (ArgumentNullException ane) {
                Console.WriteLine("ArgumentNullException : {0}",ane.ToString());
                RefreshGui(sap, -6, 0);
                if (foreverStream != null){
                    foreverStream.Close();
                }
                return -1;
            } catch (SocketException se) {
                Console.WriteLine("SocketException : {0}",se.ToString());
                RefreshGui(sap, -6, 0);
                if (foreverStream != null){
                    foreverStream.Close();
                }
                return -1;
            } catch (Exception e) {
                Console.WriteLine("Unexpected exception : {0}", e.ToString());
                RefreshGui(sap, -6, 0);
                if (foreverStream != null){
                    foreverStream.Close();
                }
                return -1;
            }
        }

        /**
         ====================================================================
         */
        public int GetFile(string name, string dest, string local){

            // The same command 2 exchange without progress or size check, sending type "0", for
            // which the server passes 0 to addNumUpload and nothing at the end. Returns 0 on
            // success or when the server declines the range, and -1 on a negative size, a short
            // read or any exception.
            string msg;
            FileStream foreverStream = null;
            try{
                SendCmdNum(2);
                RecvCmdNum();
                SendString("0");
                SendString(dest);
                SendString(name);

                // サイズを受信する
                msg = ReceiveString();
                long fileSize = Convert.ToInt64(msg);
                // Two dummy strings and one read mirror the server's negative-size handling, as in
                // GetFileWithQ.
                if (fileSize < 0){
                    SendString("0");
                    SendString("0");
                    ReceiveString();
                    return -1;
                }

                // ローカルファイルを作成し、サイズを調べる
                foreverStream = 
                    new FileStream(local, System.IO.FileMode.OpenOrCreate,
                    FileAccess.Write, FileShare.None);
                foreverStream.Position = foreverStream.Length;
                long offset = foreverStream.Position;

                // (offset/65536) -1 * 65536 で取得開始位置を決める
                offset /= (65536);
                offset--;
                if (offset < 0){
                    offset = 0;
                }
                offset *= 65536;
                foreverStream.Position = offset;

                // server file にオフセットを送る。
                SendString(offset.ToString());           // offset file position
                fileSize -= offset;
                SendString(fileSize.ToString());         // read bytes

                msg = ReceiveString();
                long bytesToRecv =  Convert.ToInt64(msg);

                if (bytesToRecv > 0){
                    long totalRecvBytes = 0;
                    byte[] buff = new byte[65536];

                    // recv remote svr file contents
                    while (totalRecvBytes < bytesToRecv){
                        int reqBytes = 
                            (int)((bytesToRecv - totalRecvBytes) 
                            > buff.Length ? buff.Length : bytesToRecv-totalRecvBytes );
                        int numBytes = ReceiveBytes(ref buff, reqBytes);
                        if (numBytes != reqBytes){ // serverが落ちた？
                            Console.WriteLine(
                                    "Server might be down.");
                            if (foreverStream != null){
                                foreverStream.Close();
                            }
                            return -1;
                        }
                        foreverStream.Write(buff, 0, numBytes);
                        totalRecvBytes += numBytes;
                    }
                    foreverStream.SetLength(foreverStream.Position); // 前の長いファイルの残りを切る
                }
                if (foreverStream != null){
                    foreverStream.Close();
                }
                foreverStream = null;
                return 0;
            } catch (ArgumentNullException ane) {
                Console.WriteLine("ArgumentNullException : {0}",ane.ToString());
                if (foreverStream != null){
                    foreverStream.Close();
                }
                return -1;
            } catch (SocketException se) {
                Console.WriteLine("SocketException : {0}",se.ToString());
                if (foreverStream != null){
                    foreverStream.Close();
                }
                return -1;
            } catch (Exception e) {
                Console.WriteLine("Unexpected exception : {0}", e.ToString());
                if (foreverStream != null){
                    foreverStream.Close();
                }
                return -1;
            }
        }

    }

}
