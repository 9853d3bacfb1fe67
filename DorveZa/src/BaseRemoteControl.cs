using System;
using System.Runtime.Remoting;                 // access to remoting classes for BaseRemoteControl event wrapper
using MediaPlayer;

namespace DorveZa
{
	/// <summary>
	/// Zusammenfassung für BaseRemoteControls.
	/// </summary>
    public class BaseRemoteControl : MarshalByRefObject
    {
        
        public virtual bool StatusUpdate(string title)
        {
            return true;
        }
    }
}
