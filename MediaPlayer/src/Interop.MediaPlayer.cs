/*
 * Declares the managed side of a player control's COM event set: one dispatch-only event
 * interface, a matching delegate for each of its 22 methods, and two enums of state codes. Events
 * arrive through IDispatch::Invoke and are matched to interface methods by the DispId on each
 * method, not by name or order. Each delegate repeats the parameter list and marshaling attributes
 * of the interface method with the same name, so a handler written against a delegate receives
 * exactly the arguments the event carries. The enums give names to integer codes that some event
 * arguments use.
 */
namespace MediaPlayer {
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using System;

    /// <summary>
    /// The Guid is the interface ID that a connection point and its event sink must agree on, so
    /// changing it breaks event delivery. FHidden only hides the interface from type browsers.
    /// Because the interface is IDispatch-only, no vtable layout is used and the order of the
    /// members below does not matter.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    [ComImport()]
    [Guid("2D3A4C40-E711-11D0-94AB-0080C74C7E95")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _MediaPlayerEvents {
        
        /// <summary>
        /// Methods have no body: MethodCodeType.Runtime with InternalCall means the runtime
        /// supplies the call, and PreserveSig keeps each signature as declared, with void and no
        /// HRESULT out-parameter added. The three event integers are passed through unchanged and
        /// are not interpreted here.
        /// </summary>
        [DispId(1505)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DVDNotify(
                       [In] int EventCode, 
                       [In] int EventParam1, 
                       [In] int EventParam2);
        
        /// <summary>
        /// DispIds in the 3000 range belong to this control's own events, so each number must stay
        /// unique within the interface.
        /// </summary>
        [DispId(3002)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void EndOfStream([In] int Result);
        
        /// <summary>
        /// Negative DispIds from -600 to -609 are the standard OLE stock event IDs for click,
        /// double-click, key and mouse events and ready-state change, which lets hosts route them
        /// like ordinary control events.
        /// </summary>
        [DispId(-602)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void KeyDown(
                     [In] short KeyCode, 
                     [In] short ShiftState);
        
        [DispId(-604)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void KeyUp(
                   [In] short KeyCode, 
                   [In] short ShiftState);
        
        /// <summary>
        /// KeyPress takes a single character code, while KeyDown and KeyUp carry a key code plus a
        /// ShiftState mask as 16-bit shorts.
        /// </summary>
        [DispId(-603)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void KeyPress([In] short CharacterCode);
        
        /// <summary>
        /// The ComAliasName on x and y records the stdole pixel-coordinate alias for type-library
        /// tools; at run time both values marshal as plain 32-bit ints.
        /// </summary>
        [DispId(-606)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void MouseMove(
                       [In] short Button, 
                       [In] short ShiftState, 
                       [In] [ComAliasName("stdole.OLE_XPOS_PIXELS")] int x, 
                       [In] [ComAliasName("stdole.OLE_YPOS_PIXELS")] int y);
        
        [DispId(-605)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void MouseDown(
                       [In] short Button, 
                       [In] short ShiftState, 
                       [In] [ComAliasName("stdole.OLE_XPOS_PIXELS")] int x, 
                       [In] [ComAliasName("stdole.OLE_YPOS_PIXELS")] int y);
        
        [DispId(-607)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void MouseUp(
                     [In] short Button, 
                     [In] short ShiftState, 
                     [In] [ComAliasName("stdole.OLE_XPOS_PIXELS")] int x, 
                     [In] [ComAliasName("stdole.OLE_YPOS_PIXELS")] int y);
        
        /// <summary>
        /// Click and DblClick carry the same button, shift-state and pixel position arguments as
        /// the mouse events, not just a plain notification.
        /// </summary>
        [DispId(-600)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Click(
                   [In] short Button, 
                   [In] short ShiftState, 
                   [In] [ComAliasName("stdole.OLE_XPOS_PIXELS")] int x, 
                   [In] [ComAliasName("stdole.OLE_YPOS_PIXELS")] int y);
        
        [DispId(-601)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DblClick(
                      [In] short Button, 
                      [In] short ShiftState, 
                      [In] [ComAliasName("stdole.OLE_XPOS_PIXELS")] int x, 
                      [In] [ComAliasName("stdole.OLE_YPOS_PIXELS")] int y);
        
        /// <summary>
        /// OldState and NewState arrive as plain ints, not as an enum, so any comparison with a
        /// named constant needs an explicit cast, for example (MPPlayStateConstants)2 gives
        /// mpPlaying.
        /// </summary>
        [DispId(3011)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OpenStateChange(
                             [In] int OldState, 
                             [In] int NewState);
        
        [DispId(3012)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void PlayStateChange(
                             [In] int OldState, 
                             [In] int NewState);
        
        /// <summary>
        /// Both strings marshal as BSTRs, and a null BSTR arrives as a null string, so handlers
        /// should check for null before using scType or Param.
        /// </summary>
        [DispId(3001)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ScriptCommand(
                           [In] [MarshalAs(UnmanagedType.BStr)] string scType, 
                           [In] [MarshalAs(UnmanagedType.BStr)] string Param);
        
        /// <summary>
        /// A bool on a COM dispatch method marshals by default as VARIANT_BOOL, so the native true
        /// value -1 arrives as true here.
        /// </summary>
        [DispId(3003)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Buffering([In] bool Start);
        
        /// <summary>
        /// Error carries no arguments, so a handler learns nothing about the failure from the event
        /// itself.
        /// </summary>
        [DispId(3010)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Error();
        
        /// <summary>
        /// MarkerNum is passed as a bare int, and this code does not check it against any range.
        /// </summary>
        [DispId(3006)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void MarkerHit(
                       [In] int MarkerNum);
        
        /// <summary>
        /// Warning mixes two integers with a BSTR Description, which can arrive as null in the same
        /// way as the ScriptCommand strings.
        /// </summary>
        [DispId(3009)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Warning(
                     [In] int WarningType, 
                     [In] int Param, 
                     [In] [MarshalAs(UnmanagedType.BStr)] string Description);
        
        [DispId(3008)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void NewStream();
        
        [DispId(3004)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Disconnect(
                        [In] int Result);
        
        /// <summary>
        /// Both positions are doubles, so a handler can work out the jump by subtraction, for
        /// example 12.5 to 30.0 gives 17.5.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void PositionChange(
                            [In] double oldPosition, 
                            [In] double newPosition);
        
        /// <summary>
        /// DispIds 2 and 51 sit outside the 3000 range but follow the same rule: the number, not
        /// the name, is what the caller invokes.
        /// </summary>
        [DispId(51)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DisplayModeChange();
        
        /// <summary>
        /// The enum parameter marshals as its underlying int, so a value with no named member, such
        /// as 2, still arrives and shows as "2" when converted to a string.
        /// </summary>
        [DispId(-609)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ReadyStateChange(
                              [In] ReadyStateConstants ReadyState);
    }
    
    /// <summary>
    /// ComVisible(false) hides the delegates from COM, since they exist only for managed handlers;
    /// the parameter attributes are copied so the delegate signatures stay identical to the
    /// interface methods.
    /// </summary>
    [ComVisible(false)]
    public delegate void _MediaPlayerEvents_BufferingEventHandler(
                                                                  [In] bool Start);
    
    /// <summary>
    /// Click and the four mouse delegates below share one signature but are separate types, so a
    /// method group can be assigned to any of them while delegate instances cannot be swapped
    /// between them.
    /// </summary>
    [ComVisible(false)]
    public delegate void _MediaPlayerEvents_ClickEventHandler(
                                                              [In] short Button, 
                                                              [In] short ShiftState, 
                                                              [In] [ComAliasName("stdole.OLE_XPOS_PIXELS")] int x, 
                                                              [In] [ComAliasName("stdole.OLE_YPOS_PIXELS")] int y);
    
    [ComVisible(false)]
    public delegate void _MediaPlayerEvents_DVDNotifyEventHandler(
                                                                  [In] int EventCode, 
                                                                  [In] int EventParam1, 
                                                                  [In] int EventParam2);
    
    [ComVisible(false)]
    public delegate void _MediaPlayerEvents_DblClickEventHandler(
                                                                 [In] short Button, 
                                                                 [In] short ShiftState, 
                                                                 [In] [ComAliasName("stdole.OLE_XPOS_PIXELS")] int x, 
                                                                 [In] [ComAliasName("stdole.OLE_YPOS_PIXELS")] int y);
    
    [ComVisible(false)]
    public delegate void _MediaPlayerEvents_DisconnectEventHandler([In] int Result);
    
    [ComVisible(false)]
    public delegate void _MediaPlayerEvents_DisplayModeChangeEventHandler();
    
    [ComVisible(false)]
    public delegate void _MediaPlayerEvents_EndOfStreamEventHandler([In] int Result);
    
    [ComVisible(false)]
    public delegate void _MediaPlayerEvents_ErrorEventHandler();
    
    [ComVisible(false)]
    public delegate void _MediaPlayerEvents_KeyDownEventHandler(
                                                                [In] short KeyCode, 
                                                                [In] short ShiftState);
    
    [ComVisible(false)]
    public delegate void _MediaPlayerEvents_KeyPressEventHandler([In] short CharacterCode);
    
    [ComVisible(false)]
    public delegate void _MediaPlayerEvents_KeyUpEventHandler(
                                                              [In] short KeyCode, 
                                                              [In] short ShiftState);
    
    [ComVisible(false)]
    public delegate void _MediaPlayerEvents_MarkerHitEventHandler([In] int MarkerNum);
    
    [ComVisible(false)]
    public delegate void _MediaPlayerEvents_MouseDownEventHandler(
                                                                  [In] short Button, 
                                                                  [In] short ShiftState, 
                                                                  [In] [ComAliasName("stdole.OLE_XPOS_PIXELS")] int x, 
                                                                  [In] [ComAliasName("stdole.OLE_YPOS_PIXELS")] int y);
    
    [ComVisible(false)]
    public delegate void _MediaPlayerEvents_MouseMoveEventHandler(
                                                                  [In] short Button, 
                                                                  [In] short ShiftState, 
                                                                  [In] [ComAliasName("stdole.OLE_XPOS_PIXELS")] int x, 
                                                                  [In] [ComAliasName("stdole.OLE_YPOS_PIXELS")] int y);
    
    [ComVisible(false)]
    public delegate void _MediaPlayerEvents_MouseUpEventHandler(
                                                                [In] short Button, 
                                                                [In] short ShiftState, 
                                                                [In] [ComAliasName("stdole.OLE_XPOS_PIXELS")] int x, 
                                                                [In] [ComAliasName("stdole.OLE_YPOS_PIXELS")] int y);
    
    [ComVisible(false)]
    public delegate void _MediaPlayerEvents_NewStreamEventHandler();
    
    [ComVisible(false)]
    public delegate void _MediaPlayerEvents_OpenStateChangeEventHandler(
                                                                        [In] int OldState, 
                                                                        [In] int NewState);
    
    [ComVisible(false)]
    public delegate void _MediaPlayerEvents_PlayStateChangeEventHandler(
                                                                        [In] int OldState, 
                                                                        [In] int NewState);
    
    [ComVisible(false)]
    public delegate void _MediaPlayerEvents_PositionChangeEventHandler(
                                                                       [In] double oldPosition, 
                                                                       [In] double newPosition);
    
    /// <summary>
    /// Takes the enum type directly, unlike the state-change delegates, which use int.
    /// </summary>
    [ComVisible(false)]
    public delegate void _MediaPlayerEvents_ReadyStateChangeEventHandler(
                                                                         [In] ReadyStateConstants ReadyState);
    
    /// <summary>
    /// Keeps the BStr marshaling attributes of ScriptCommand, so the string parameters match the
    /// interface method exactly.
    /// </summary>
    [ComVisible(false)]
    public delegate void _MediaPlayerEvents_ScriptCommandEventHandler(
                                                                      [In] [MarshalAs(UnmanagedType.BStr)] string scType, 
                                                                      [In] [MarshalAs(UnmanagedType.BStr)] string Param);
    
    [ComVisible(false)]
    public delegate void _MediaPlayerEvents_WarningEventHandler(
                                                                [In] int WarningType, 
                                                                [In] int Param, 
                                                                [In] [MarshalAs(UnmanagedType.BStr)] string Description);
    
    /// <summary>
    /// Values are not contiguous: 2 has no name, so code that switches on this enum should keep a
    /// default branch.
    /// </summary>
    public enum ReadyStateConstants {
        mpReadyStateUninitialized = 0,
        mpReadyStateLoading = 1,
        /// <summary>
        /// Interactive is 3 rather than 2, so the numeric gap after Loading is intended and must
        /// not be renumbered.
        /// </summary>
        mpReadyStateInteractive = 3,
        mpReadyStateComplete = 4,
    }
    
    /// <summary>
    /// Values run from 0 to 6 with no gaps; each name is bound to its number, so inserting a member
    /// would shift the meaning of codes received as ints.
    /// </summary>
    public enum MPPlayStateConstants {
        mpStopped = 0,
        mpPaused = 1,
        mpPlaying = 2,
        mpWaiting = 3,
        mpScanForward = 4,
        mpScanReverse = 5,
        /// <summary>
        /// mpClosed is the highest value, so a range check on a raw int code can use 0 to 6
        /// inclusive.
        /// </summary>
        mpClosed = 6,
    }
}
