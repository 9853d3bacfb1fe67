/*
 * Wraps an out-of-process COM media player in a remotable object so callers can load a file, play,
 * pause, stop, and read or move the position. Prepare must come first: it releases any previous
 * player, creates a new one through CoCreateInstance in StartMediaPlayer, and configures it. The
 * other methods act on that one player, which is held in a static field shared by every VCR
 * instance. Play reports false when there is no player or COM fails, while Pause and Stop swallow
 * COM errors and report true.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Runtime.Remoting;              // access to remoting classes for MediaPlayer event wrapper
using System.Threading;                      // access to thread services classes

// CS1591: Missing XML comment for publicly visible type or member
#pragma warning disable 1591

namespace DorveZa
{
    public class VCR : MarshalByRefObject
    {
        /// <summary>
        /// Passed to CoCreateInstance so the class is created in a separate local server process
        /// rather than inside this one.
        /// </summary>
        const int CLSCTX_LOCAL_SERVER = 0x4;
        static System.Guid MediaPlayerCLSID = new System.Guid("22D6F312-B0F6-11D0-94AB-0080C74C7E95");
        static System.Guid IID_MediaPlayer2 = new System.Guid("28f4beda-b26d-11d4-8065-00508b701f10");

        /// <summary>
        /// Static, so all VCR objects, including those reached over remoting, drive the same
        /// player; it stays null until StartMediaPlayer succeeds.
        /// </summary>
        static MediaPlayer.IMediaPlayer2 mediaPlayer = null;

        /// <summary>
        /// The interface comes back through a one-element array marshalled in and out, so the
        /// native call can write the created pointer into slot 0.
        /// </summary>
        [DllImport("Ole32.dll")]
        private static extern void CoCreateInstance(
            [In]        ref System.Guid        clsid,
            [MarshalAs(UnmanagedType.Interface)] 
                        Object        punkOuter,
            [MarshalAs(UnmanagedType.I4)]
                        int            context,
            [In]        ref System.Guid        iid,
            [In, Out, MarshalAs(UnmanagedType.LPArray)]
                        MediaPlayer.IMediaPlayer2[]    unknown);

        public VCR()
        {
            Console.WriteLine("VCR Constructor");
        }

        public bool Play()
        {
            Console.WriteLine ("Play");
            try
            {
                if (mediaPlayer != null)
                {
                    mediaPlayer.Play();
                    return true;
                }
            }
            catch (System.Runtime.InteropServices.COMException)
            {
            }
            return false;
        }

		public bool Prepare (string title, double startPos)
		{
            Console.WriteLine ("Play: {0}", title);
            if (mediaPlayer != null) Marshal.ReleaseComObject(mediaPlayer); // 前のプレイヤーを解放
            mediaPlayer = null;
            try
            {
                // Always true here because the field was just cleared, so every Prepare creates a
                // fresh player.
                if (mediaPlayer == null)
                {
                    StartMediaPlayer();
                }

                if (mediaPlayer != null)
                {
                    mediaPlayer.EnablePositionControls = false;
                    mediaPlayer.EnableTracker = false;
                    mediaPlayer.FileName = title;
                    mediaPlayer.CurrentPosition = startPos;
                    mediaPlayer.AutoRewind = false;
                    // With AutoStart off, the file loads at startPos but does not begin until Play
                    // is called.
                    mediaPlayer.AutoStart = false; 
                }
            }
            catch (Exception ex)
            {
                // On any failure the player is dropped and a new one is started, so later calls
                // have a player, but this call still returns false.
                Console.WriteLine (ex.ToString ());
                mediaPlayer = null;
   	            StartMediaPlayer ();
                return false;
            }
            return true;
		}

        public bool Pause()
        {
            Console.WriteLine ("Pause");
            try
            {
                if (mediaPlayer != null)
                {
                    mediaPlayer.Pause();
                }
            }
            catch (System.Runtime.InteropServices.COMException)
            {
            }
            return true;
        }

        public bool Stop(double totalSec)
        {
            Console.WriteLine("Stop");
            try
            {
                if (mediaPlayer != null)
                {
                    mediaPlayer.Stop();
                    // Clearing FileName leaves the player with no file; Prepare sets one again.
                    mediaPlayer.FileName = null;
                }
            }
            catch (System.Runtime.InteropServices.COMException)
            {
            }
            return true;
        }

        public double CurrentPosition 
        {
            get 
            {
                // There is no null check, so reading or setting this before a successful Prepare
                // throws NullReferenceException; the same holds for PlayState and Duration.
                return mediaPlayer.CurrentPosition;
            }
            set
            {
                mediaPlayer.CurrentPosition = value;
            }
        }

        public MediaPlayer.MPPlayStateConstants PlayState
        {
            get 
            {
                return mediaPlayer.PlayState;
            }
        }

        public double Duration 
        {
            get 
            {
                return mediaPlayer.Duration;
            }
        }
        
        void StartMediaPlayer ()
        {
 		    MediaPlayer.IMediaPlayer2[] tempMP = new MediaPlayer.IMediaPlayer2[1];
		    CoCreateInstance (ref MediaPlayerCLSID, null, CLSCTX_LOCAL_SERVER, ref IID_MediaPlayer2, tempMP);
   	        // Only a non-null result replaces the field, so a failed creation leaves mediaPlayer
   	        // as it was.
   	        if (tempMP[0] != null)
            {
       	        mediaPlayer = tempMP[0];
            }

        }
    }
}
