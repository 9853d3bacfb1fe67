/*
 * Keeps one COM connection-point subscription per managed handler so that notifications from a web
 * DVD player object reach the delegates that callers attach. The provider wraps a connection-point
 * container passed to the constructor; the first add of any event looks up the connection point
 * and creates the shared list of sink helpers. Every add creates a new _IMSWebDVD_SinkHelper,
 * advises it on the shared connection point, stores the returned cookie and the handler in it, and
 * appends it to the list. Every remove finds the first sink holding an equal delegate in the
 * matching field, drops it, unadvises its cookie, and clears the shared state when it was the only
 * sink. All adds and removes lock the provider instance, so they run one at a time.
 */
namespace MSWEBDVDLib {
    /// <summary>
    /// Implements the event interface through explicit add_/remove_ accessor methods, one pair per
    /// notification. All pairs share the same container, connection point and sink list, so sinks
    /// for different events live side by side in one list and count toward the same reset rule.
    /// </summary>
    internal sealed class _IMSWebDVD_EventProvider : _IMSWebDVD_Event, System.IDisposable {
        /// <summary>
        /// Set once by the constructor and never cleared, so Init can run again after a full reset
        /// and find the connection point a second time.
        /// </summary>
        private System.Runtime.InteropServices.UCOMIConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Holds every advised sink helper in the order it was added, whatever its event. It is
        /// null until the first add runs Init, and it is set back to null when the last sink is
        /// removed, so its Count is always the number of live subscriptions.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null means "not yet connected". Each add tests it to decide whether Init must run first,
        /// and the remove methods null it again when the final sink goes away.
        /// </summary>
        private System.Runtime.InteropServices.UCOMIConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Resolves the outgoing interface's connection point and starts an empty sink list. It is
        /// called only from the add methods, under the instance lock, and only while
        /// m_ConnectionPoint is null. The connection point is stored only after FindConnectionPoint
        /// returns, so if that call throws, the field stays null and the next add tries again.
        /// </summary>
        private void Init() {
            System.Runtime.InteropServices.UCOMIConnectionPoint tmp;
            System.Guid g;
            // The sixteen bytes below form the interface identifier of the outgoing event
            // interface that the container is asked for; they are passed through as they stand.
            byte[] bytes = new byte[16];
            bytes[0] = 242;
            bytes[1] = 254;
            bytes[2] = 144;
            bytes[3] = 36;
            bytes[4] = 3;
            bytes[5] = 159;
            bytes[6] = 180;
            bytes[7] = 75;
            bytes[8] = 154;
            bytes[9] = 215;
            bytes[10] = 58;
            bytes[11] = 63;
            bytes[12] = 197;
            bytes[13] = 130;
            bytes[14] = 6;
            bytes[15] = 164;
            // The Guid(byte[]) constructor needs exactly 16 bytes, which is why the array was
            // allocated with that length.
            g = new System.Guid(bytes);
            // The identifier goes by ref, as the COM signature requires. A failing HRESULT from
            // the container comes back through interop as an exception, which propagates out of
            // the calling add after its finally block releases the lock.
            m_ConnectionPointContainer.FindConnectionPoint(ref g, out tmp);
            m_ConnectionPoint = tmp;
            // A new list is created on every Init, so after a full reset the earlier list object
            // (already nulled) is never reused.
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Subscribes one handler for ready-state notifications. Each call advises a separate sink,
        /// even for a delegate that is already subscribed, so adding the same handler twice gives
        /// two sinks and two cookies, and the handler must be removed twice to silence it.
        /// </summary>
        public void add_ReadyStateChange(MSWEBDVDLib._IMSWebDVD_ReadyStateChangeEventHandler handler) {
            // Locks the provider instance itself. Every accessor pair in the class takes the same
            // lock, so the lazy Init, the list and the connection point are never touched by two
            // threads at once.
            System.Threading.Monitor.Enter(this);
            try {
                // A null connection point covers both the very first add and any add that follows
                // the removal of the last sink; either way Init rebuilds the connection point and
                // an empty list.
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                // A new helper per handler keeps one cookie per subscription, which is what lets a
                // later remove unadvise exactly this handler and no other.
                MSWEBDVDLib._IMSWebDVD_SinkHelper sinkHelper = new MSWEBDVDLib._IMSWebDVD_SinkHelper();
                int cookie = 0;
                // Advise registers the helper as a listener and returns the cookie that identifies
                // this subscription. If it throws, the helper is neither recorded nor added to the
                // list, and the lock is still released below.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                // The cookie is kept on the helper itself because the remove methods read it from
                // the list entry when they call Unadvise.
                sinkHelper.m_dwCookie = cookie;
                // Only this one delegate field is set on the helper; its other event fields stay
                // null, which is how the remove methods tell which event a list entry belongs to.
                sinkHelper.m_ReadyStateChangeDelegate = handler;
                // Appending only after a successful Advise keeps the list equal to the set of live
                // subscriptions.
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                // Runs on both success and exception, so a failed Init or Advise never leaves the
                // provider locked.
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Unsubscribes one ready-state handler by finding the first sink whose ready-state
        /// delegate equals it. The list is created only by an add; before any add, or after the last
        /// sink was removed, there is no list and the count is 0. A handler that is not found
        /// leaves everything unchanged and makes no COM call.
        /// </summary>
        public void remove_ReadyStateChange(MSWEBDVDLib._IMSWebDVD_ReadyStateChangeEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                // The count is read before anything is removed; it bounds the loop and later
                // decides whether this removal empties the list.
                int eventSinkCount = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
                int index = 0;
                // Scans in insertion order, so when the same handler was added more than once, the
                // oldest matching sink is the one removed.
                for (
                ; (index < eventSinkCount); 
                index = (index + 1)) {
                    // Every entry is a sink helper, because the add methods are the only code that
                    // appends to the list.
                    MSWEBDVDLib._IMSWebDVD_SinkHelper sink = ((MSWEBDVDLib._IMSWebDVD_SinkHelper)(m_aEventSinkHelpers[index]));
                    // The null test skips sinks that serve other events, whose ready-state field
                    // was never set. Delegate Equals compares target and method, so a newly built
                    // delegate for the same method on the same object still matches.
                    if (((sink.m_ReadyStateChangeDelegate != null) 
                                && sink.m_ReadyStateChangeDelegate.Equals(handler))) {
                        // The entry leaves the list before Unadvise is called, so an exception
                        // from Unadvise still leaves the list without that cookie.
                        m_aEventSinkHelpers.RemoveAt(index);
                        // Ends the COM subscription by the cookie that Advise returned for this
                        // same sink.
                        m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                        // Because eventSinkCount was taken before RemoveAt, a value of 1 means the
                        // list is now empty. For example, with ReadyStateChange and Stop both
                        // subscribed, removing Stop sees 2 and keeps the connection; removing
                        // ReadyStateChange afterwards sees 1 and resets.
                        if ((eventSinkCount <= 1)) {
                            // Nulling the connection point makes the next add of any event run
                            // Init again.
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        // Leaving right after one removal matters: the loop bound is the
                        // pre-removal count, so going on would index past the shortened list, and
                        // only one subscription is meant to go per call.
                        break;
                    }
                }
            }
            finally {
                // Always releases the lock taken at the top, even when Unadvise throws.
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes an overlay-update handler with the same lazy-init, advise, store-cookie,
        /// append sequence; the delegate is kept in the helper's m_UpdateOverlayDelegate field.
        /// </summary>
        public void add_UpdateOverlay(MSWEBDVDLib._IMSWebDVD_UpdateOverlayEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                // One helper per subscription, holding only this handler.
                MSWEBDVDLib._IMSWebDVD_SinkHelper sinkHelper = new MSWEBDVDLib._IMSWebDVD_SinkHelper();
                int cookie = 0;
                // The cookie returned here is what remove_UpdateOverlay later passes to Unadvise.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_UpdateOverlayDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes the oldest sink whose m_UpdateOverlayDelegate equals the handler, then clears
        /// the shared state if that sink was the only one left of any kind.
        /// </summary>
        public void remove_UpdateOverlay(MSWEBDVDLib._IMSWebDVD_UpdateOverlayEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                int eventSinkCount = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
                int index = 0;
                for (
                ; (index < eventSinkCount); 
                index = (index + 1)) {
                    MSWEBDVDLib._IMSWebDVD_SinkHelper sink = ((MSWEBDVDLib._IMSWebDVD_SinkHelper)(m_aEventSinkHelpers[index]));
                    // Sinks for other events have a null overlay field and are skipped here.
                    if (((sink.m_UpdateOverlayDelegate != null) 
                                && sink.m_UpdateOverlayDelegate.Equals(handler))) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                        // A pre-removal count of 1 means the list has just become empty.
                        if ((eventSinkCount <= 1)) {
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes a previous-chapter handler in the m_PlayPrevChapterDelegate field of a new
        /// sink helper, connecting first if no connection point is held.
        /// </summary>
        public void add_PlayPrevChapter(MSWEBDVDLib._IMSWebDVD_PlayPrevChapterEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                MSWEBDVDLib._IMSWebDVD_SinkHelper sinkHelper = new MSWEBDVDLib._IMSWebDVD_SinkHelper();
                int cookie = 0;
                // Each call advises a distinct sink, so each subscription has its own cookie.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_PlayPrevChapterDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Unsubscribes the first matching previous-chapter handler; a handler that was never added
        /// causes no change.
        /// </summary>
        public void remove_PlayPrevChapter(MSWEBDVDLib._IMSWebDVD_PlayPrevChapterEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                int eventSinkCount = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
                int index = 0;
                for (
                ; (index < eventSinkCount); 
                index = (index + 1)) {
                    MSWEBDVDLib._IMSWebDVD_SinkHelper sink = ((MSWEBDVDLib._IMSWebDVD_SinkHelper)(m_aEventSinkHelpers[index]));
                    // Only sinks created by add_PlayPrevChapter have this field set, so entries
                    // for other events are never removed here.
                    if (((sink.m_PlayPrevChapterDelegate != null) 
                                && sink.m_PlayPrevChapterDelegate.Equals(handler))) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                        // Resets the shared state only when this removal took the list from one
                        // entry to none.
                        if ((eventSinkCount <= 1)) {
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes a title-playback handler, stored in m_PlayTitleDelegate after the helper is
        /// advised.
        /// </summary>
        public void add_PlayTitle(MSWEBDVDLib._IMSWebDVD_PlayTitleEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                MSWEBDVDLib._IMSWebDVD_SinkHelper sinkHelper = new MSWEBDVDLib._IMSWebDVD_SinkHelper();
                int cookie = 0;
                // A failure here leaves the list unchanged, because the append below is never
                // reached.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_PlayTitleDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Finds and drops the earliest title-playback sink whose delegate equals the handler, then
        /// unadvises its cookie.
        /// </summary>
        public void remove_PlayTitle(MSWEBDVDLib._IMSWebDVD_PlayTitleEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                int eventSinkCount = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
                int index = 0;
                for (
                ; (index < eventSinkCount); 
                index = (index + 1)) {
                    MSWEBDVDLib._IMSWebDVD_SinkHelper sink = ((MSWEBDVDLib._IMSWebDVD_SinkHelper)(m_aEventSinkHelpers[index]));
                    if (((sink.m_PlayTitleDelegate != null) 
                                && sink.m_PlayTitleDelegate.Equals(handler))) {
                        // The list shrinks before the COM call, keeping the list and the live
                        // cookies in step.
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                        // After the reset, m_aEventSinkHelpers is null until the next add runs
                        // Init.
                        if ((eventSinkCount <= 1)) {
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes a submenu-return handler through a new sink helper and the shared connection
        /// point.
        /// </summary>
        public void add_ReturnFromSubmenu(MSWEBDVDLib._IMSWebDVD_ReturnFromSubmenuEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                MSWEBDVDLib._IMSWebDVD_SinkHelper sinkHelper = new MSWEBDVDLib._IMSWebDVD_SinkHelper();
                int cookie = 0;
                // Advise registers the helper as a listener and returns its cookie through the out
                // parameter.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_ReturnFromSubmenuDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Unsubscribes one submenu-return handler, matching on the m_ReturnFromSubmenuDelegate
        /// field.
        /// </summary>
        public void remove_ReturnFromSubmenu(MSWEBDVDLib._IMSWebDVD_ReturnFromSubmenuEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                int eventSinkCount = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
                int index = 0;
                for (
                ; (index < eventSinkCount); 
                index = (index + 1)) {
                    MSWEBDVDLib._IMSWebDVD_SinkHelper sink = ((MSWEBDVDLib._IMSWebDVD_SinkHelper)(m_aEventSinkHelpers[index]));
                    if (((sink.m_ReturnFromSubmenuDelegate != null) 
                                && sink.m_ReturnFromSubmenuDelegate.Equals(handler))) {
                        // Removing by index is valid because the loop stops right after it.
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                        if ((eventSinkCount <= 1)) {
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes a stop handler; the delegate sits in m_StopDelegate of its own sink helper.
        /// </summary>
        public void add_Stop(MSWEBDVDLib._IMSWebDVD_StopEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                // The connection point is looked up only when none is held, so most adds skip
                // Init.
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                MSWEBDVDLib._IMSWebDVD_SinkHelper sinkHelper = new MSWEBDVDLib._IMSWebDVD_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_StopDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes the oldest stop sink whose delegate equals the handler, unadvising its cookie.
        /// </summary>
        public void remove_Stop(MSWEBDVDLib._IMSWebDVD_StopEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                int eventSinkCount = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
                int index = 0;
                for (
                ; (index < eventSinkCount); 
                index = (index + 1)) {
                    MSWEBDVDLib._IMSWebDVD_SinkHelper sink = ((MSWEBDVDLib._IMSWebDVD_SinkHelper)(m_aEventSinkHelpers[index]));
                    // Sinks for other events have a null stop field and fail this test.
                    if (((sink.m_StopDelegate != null) 
                                && sink.m_StopDelegate.Equals(handler))) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                        // If two stop handlers were subscribed, the first removal sees a count of
                        // 2 and keeps the connection; only the second removal resets it.
                        if ((eventSinkCount <= 1)) {
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes a next-chapter handler in the m_PlayNextChapterDelegate field of a new
        /// helper.
        /// </summary>
        public void add_PlayNextChapter(MSWEBDVDLib._IMSWebDVD_PlayNextChapterEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                MSWEBDVDLib._IMSWebDVD_SinkHelper sinkHelper = new MSWEBDVDLib._IMSWebDVD_SinkHelper();
                int cookie = 0;
                // The cookie identifies this subscription alone, even when other sinks on the same
                // connection point hold the same handler.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_PlayNextChapterDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Unsubscribes one next-chapter handler, matching by delegate equality on the helper's
        /// next-chapter field.
        /// </summary>
        public void remove_PlayNextChapter(MSWEBDVDLib._IMSWebDVD_PlayNextChapterEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                int eventSinkCount = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
                int index = 0;
                for (
                ; (index < eventSinkCount); 
                index = (index + 1)) {
                    MSWEBDVDLib._IMSWebDVD_SinkHelper sink = ((MSWEBDVDLib._IMSWebDVD_SinkHelper)(m_aEventSinkHelpers[index]));
                    if (((sink.m_PlayNextChapterDelegate != null) 
                                && sink.m_PlayNextChapterDelegate.Equals(handler))) {
                        // RemoveAt comes before Unadvise, as in every remove method here.
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                        if ((eventSinkCount <= 1)) {
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes a replay-chapter handler; the new helper is advised before the delegate is
        /// stored in it.
        /// </summary>
        public void add_ReplayChapter(MSWEBDVDLib._IMSWebDVD_ReplayChapterEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                MSWEBDVDLib._IMSWebDVD_SinkHelper sinkHelper = new MSWEBDVDLib._IMSWebDVD_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // Setting only m_ReplayChapterDelegate marks the list entry as belonging to this
                // event.
                sinkHelper.m_ReplayChapterDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes the oldest replay-chapter sink that holds an equal delegate.
        /// </summary>
        public void remove_ReplayChapter(MSWEBDVDLib._IMSWebDVD_ReplayChapterEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                int eventSinkCount = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
                int index = 0;
                for (
                ; (index < eventSinkCount); 
                index = (index + 1)) {
                    MSWEBDVDLib._IMSWebDVD_SinkHelper sink = ((MSWEBDVDLib._IMSWebDVD_SinkHelper)(m_aEventSinkHelpers[index]));
                    if (((sink.m_ReplayChapterDelegate != null) 
                                && sink.m_ReplayChapterDelegate.Equals(handler))) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                        // The pre-removal count decides the reset, so the test means "this was the
                        // last sink".
                        if ((eventSinkCount <= 1)) {
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes a chapter-playback handler stored in m_PlayChapterDelegate.
        /// </summary>
        public void add_PlayChapter(MSWEBDVDLib._IMSWebDVD_PlayChapterEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                MSWEBDVDLib._IMSWebDVD_SinkHelper sinkHelper = new MSWEBDVDLib._IMSWebDVD_SinkHelper();
                int cookie = 0;
                // Each add advises a separate sink on the one shared connection point.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_PlayChapterDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Unsubscribes one chapter-playback handler; no match leaves the list and the connection
        /// unchanged.
        /// </summary>
        public void remove_PlayChapter(MSWEBDVDLib._IMSWebDVD_PlayChapterEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                int eventSinkCount = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
                int index = 0;
                for (
                ; (index < eventSinkCount); 
                index = (index + 1)) {
                    MSWEBDVDLib._IMSWebDVD_SinkHelper sink = ((MSWEBDVDLib._IMSWebDVD_SinkHelper)(m_aEventSinkHelpers[index]));
                    // Only the chapter-playback field is compared; sinks created for
                    // PlayChapterInTitle use a different field and never match here.
                    if (((sink.m_PlayChapterDelegate != null) 
                                && sink.m_PlayChapterDelegate.Equals(handler))) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                        if ((eventSinkCount <= 1)) {
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes a chapter-in-title handler through its own sink helper and cookie.
        /// </summary>
        public void add_PlayChapterInTitle(MSWEBDVDLib._IMSWebDVD_PlayChapterInTitleEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                MSWEBDVDLib._IMSWebDVD_SinkHelper sinkHelper = new MSWEBDVDLib._IMSWebDVD_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // The handler goes into m_PlayChapterInTitleDelegate, separate from the plain
                // chapter-playback field.
                sinkHelper.m_PlayChapterInTitleDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes the first chapter-in-title sink whose delegate equals the handler.
        /// </summary>
        public void remove_PlayChapterInTitle(MSWEBDVDLib._IMSWebDVD_PlayChapterInTitleEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                int eventSinkCount = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
                int index = 0;
                for (
                ; (index < eventSinkCount); 
                index = (index + 1)) {
                    MSWEBDVDLib._IMSWebDVD_SinkHelper sink = ((MSWEBDVDLib._IMSWebDVD_SinkHelper)(m_aEventSinkHelpers[index]));
                    if (((sink.m_PlayChapterInTitleDelegate != null) 
                                && sink.m_PlayChapterInTitleDelegate.Equals(handler))) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                        // A reset here forces the next add of any event to run Init again.
                        if ((eventSinkCount <= 1)) {
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes a play-at-time handler in the m_PlayAtTimeDelegate field of a new helper.
        /// </summary>
        public void add_PlayAtTime(MSWEBDVDLib._IMSWebDVD_PlayAtTimeEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                MSWEBDVDLib._IMSWebDVD_SinkHelper sinkHelper = new MSWEBDVDLib._IMSWebDVD_SinkHelper();
                int cookie = 0;
                // The cookie is recorded on the helper right after Advise returns it.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_PlayAtTimeDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Unsubscribes one play-at-time handler by delegate equality, oldest match first.
        /// </summary>
        public void remove_PlayAtTime(MSWEBDVDLib._IMSWebDVD_PlayAtTimeEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                int eventSinkCount = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
                int index = 0;
                for (
                ; (index < eventSinkCount); 
                index = (index + 1)) {
                    MSWEBDVDLib._IMSWebDVD_SinkHelper sink = ((MSWEBDVDLib._IMSWebDVD_SinkHelper)(m_aEventSinkHelpers[index]));
                    if (((sink.m_PlayAtTimeDelegate != null) 
                                && sink.m_PlayAtTimeDelegate.Equals(handler))) {
                        // With the entry gone from the list, the Unadvise call below ends its COM
                        // subscription.
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                        if ((eventSinkCount <= 1)) {
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes a play-at-time-in-title handler, kept apart from the plain play-at-time
        /// field.
        /// </summary>
        public void add_PlayAtTimeInTitle(MSWEBDVDLib._IMSWebDVD_PlayAtTimeInTitleEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                MSWEBDVDLib._IMSWebDVD_SinkHelper sinkHelper = new MSWEBDVDLib._IMSWebDVD_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // Only m_PlayAtTimeInTitleDelegate is set, so plain play-at-time removals never
                // match this sink.
                sinkHelper.m_PlayAtTimeInTitleDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes the oldest sink whose play-at-time-in-title delegate equals the handler.
        /// </summary>
        public void remove_PlayAtTimeInTitle(MSWEBDVDLib._IMSWebDVD_PlayAtTimeInTitleEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                int eventSinkCount = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
                int index = 0;
                for (
                ; (index < eventSinkCount); 
                index = (index + 1)) {
                    MSWEBDVDLib._IMSWebDVD_SinkHelper sink = ((MSWEBDVDLib._IMSWebDVD_SinkHelper)(m_aEventSinkHelpers[index]));
                    if (((sink.m_PlayAtTimeInTitleDelegate != null) 
                                && sink.m_PlayAtTimeInTitleDelegate.Equals(handler))) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                        // A pre-removal count of 1 means this sink was the only live subscription.
                        if ((eventSinkCount <= 1)) {
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes an angle-change handler through a new, separately advised sink helper.
        /// </summary>
        public void add_ChangeCurrentAngle(MSWEBDVDLib._IMSWebDVD_ChangeCurrentAngleEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                MSWEBDVDLib._IMSWebDVD_SinkHelper sinkHelper = new MSWEBDVDLib._IMSWebDVD_SinkHelper();
                int cookie = 0;
                // Each add makes its own COM subscription, even for a delegate already in the
                // list.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_ChangeCurrentAngleDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Unsubscribes one angle-change handler, matching on m_ChangeCurrentAngleDelegate.
        /// </summary>
        public void remove_ChangeCurrentAngle(MSWEBDVDLib._IMSWebDVD_ChangeCurrentAngleEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                int eventSinkCount = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
                int index = 0;
                for (
                ; (index < eventSinkCount); 
                index = (index + 1)) {
                    MSWEBDVDLib._IMSWebDVD_SinkHelper sink = ((MSWEBDVDLib._IMSWebDVD_SinkHelper)(m_aEventSinkHelpers[index]));
                    if (((sink.m_ChangeCurrentAngleDelegate != null) 
                                && sink.m_ChangeCurrentAngleDelegate.Equals(handler))) {
                        // Index-based removal stays valid because the loop breaks straight after
                        // it.
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                        if ((eventSinkCount <= 1)) {
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes a subpicture-stream-change handler in its own sink helper.
        /// </summary>
        public void add_ChangeCurrentSubpictureStream(MSWEBDVDLib._IMSWebDVD_ChangeCurrentSubpictureStreamEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                MSWEBDVDLib._IMSWebDVD_SinkHelper sinkHelper = new MSWEBDVDLib._IMSWebDVD_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // The delegate field chosen here decides which remove method can later find this
                // sink.
                sinkHelper.m_ChangeCurrentSubpictureStreamDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes the earliest subpicture-stream sink whose delegate equals the handler and
        /// unadvises it.
        /// </summary>
        public void remove_ChangeCurrentSubpictureStream(MSWEBDVDLib._IMSWebDVD_ChangeCurrentSubpictureStreamEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                int eventSinkCount = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
                int index = 0;
                for (
                ; (index < eventSinkCount); 
                index = (index + 1)) {
                    MSWEBDVDLib._IMSWebDVD_SinkHelper sink = ((MSWEBDVDLib._IMSWebDVD_SinkHelper)(m_aEventSinkHelpers[index]));
                    if (((sink.m_ChangeCurrentSubpictureStreamDelegate != null) 
                                && sink.m_ChangeCurrentSubpictureStreamDelegate.Equals(handler))) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                        // Clears the shared connection only when the list went from one entry to
                        // none.
                        if ((eventSinkCount <= 1)) {
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes an audio-stream-change handler stored in m_ChangeCurrentAudioStreamDelegate.
        /// </summary>
        public void add_ChangeCurrentAudioStream(MSWEBDVDLib._IMSWebDVD_ChangeCurrentAudioStreamEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                MSWEBDVDLib._IMSWebDVD_SinkHelper sinkHelper = new MSWEBDVDLib._IMSWebDVD_SinkHelper();
                int cookie = 0;
                // The shared connection point exists at this step, because Init ran above if it
                // was null.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_ChangeCurrentAudioStreamDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Unsubscribes one audio-stream-change handler; duplicates need one call each.
        /// </summary>
        public void remove_ChangeCurrentAudioStream(MSWEBDVDLib._IMSWebDVD_ChangeCurrentAudioStreamEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                int eventSinkCount = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
                int index = 0;
                for (
                ; (index < eventSinkCount); 
                index = (index + 1)) {
                    MSWEBDVDLib._IMSWebDVD_SinkHelper sink = ((MSWEBDVDLib._IMSWebDVD_SinkHelper)(m_aEventSinkHelpers[index]));
                    if (((sink.m_ChangeCurrentAudioStreamDelegate != null) 
                                && sink.m_ChangeCurrentAudioStreamDelegate.Equals(handler))) {
                        // The list shrinks before the COM call, keeping it in step with the live
                        // cookies.
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                        if ((eventSinkCount <= 1)) {
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes a pause handler through a new sink helper advised on the shared connection
        /// point.
        /// </summary>
        public void add_PauseOn(MSWEBDVDLib._IMSWebDVD_PauseOnEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                MSWEBDVDLib._IMSWebDVD_SinkHelper sinkHelper = new MSWEBDVDLib._IMSWebDVD_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // Only m_PauseOnDelegate is set on this helper.
                sinkHelper.m_PauseOnDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes the oldest pause sink holding an equal delegate, then unadvises its cookie.
        /// </summary>
        public void remove_PauseOn(MSWEBDVDLib._IMSWebDVD_PauseOnEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                int eventSinkCount = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
                int index = 0;
                for (
                ; (index < eventSinkCount); 
                index = (index + 1)) {
                    MSWEBDVDLib._IMSWebDVD_SinkHelper sink = ((MSWEBDVDLib._IMSWebDVD_SinkHelper)(m_aEventSinkHelpers[index]));
                    if (((sink.m_PauseOnDelegate != null) 
                                && sink.m_PauseOnDelegate.Equals(handler))) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                        // Whether the connection is kept depends on all sinks in the list, not
                        // only pause sinks.
                        if ((eventSinkCount <= 1)) {
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes a still-off handler in the m_StillOffDelegate field of its own helper.
        /// </summary>
        public void add_StillOff(MSWEBDVDLib._IMSWebDVD_StillOffEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                MSWEBDVDLib._IMSWebDVD_SinkHelper sinkHelper = new MSWEBDVDLib._IMSWebDVD_SinkHelper();
                int cookie = 0;
                // The returned cookie is the only handle the remove method uses to end this
                // subscription.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_StillOffDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Unsubscribes one still-off handler, matching by delegate equality.
        /// </summary>
        public void remove_StillOff(MSWEBDVDLib._IMSWebDVD_StillOffEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                int eventSinkCount = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
                int index = 0;
                for (
                ; (index < eventSinkCount); 
                index = (index + 1)) {
                    MSWEBDVDLib._IMSWebDVD_SinkHelper sink = ((MSWEBDVDLib._IMSWebDVD_SinkHelper)(m_aEventSinkHelpers[index]));
                    if (((sink.m_StillOffDelegate != null) 
                                && sink.m_StillOffDelegate.Equals(handler))) {
                        // Removal by index is followed directly by break, so the stale loop bound
                        // is never used again.
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                        if ((eventSinkCount <= 1)) {
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes a button select-or-activate handler; the member name is used as it stands.
        /// </summary>
        public void add_SelectOrActivatButton(MSWEBDVDLib._IMSWebDVD_SelectOrActivatButtonEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                MSWEBDVDLib._IMSWebDVD_SinkHelper sinkHelper = new MSWEBDVDLib._IMSWebDVD_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // The delegate lands in m_SelectOrActivatButtonDelegate, the field the matching
                // remove method checks.
                sinkHelper.m_SelectOrActivatButtonDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes the first sink whose select-or-activate delegate equals the handler.
        /// </summary>
        public void remove_SelectOrActivatButton(MSWEBDVDLib._IMSWebDVD_SelectOrActivatButtonEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                int eventSinkCount = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
                int index = 0;
                for (
                ; (index < eventSinkCount); 
                index = (index + 1)) {
                    MSWEBDVDLib._IMSWebDVD_SinkHelper sink = ((MSWEBDVDLib._IMSWebDVD_SinkHelper)(m_aEventSinkHelpers[index]));
                    if (((sink.m_SelectOrActivatButtonDelegate != null) 
                                && sink.m_SelectOrActivatButtonDelegate.Equals(handler))) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                        // When this was the last sink, both shared fields are cleared together, so
                        // the next add rebuilds both in Init.
                        if ((eventSinkCount <= 1)) {
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes a resume handler through a new helper and its own cookie.
        /// </summary>
        public void add_Resume(MSWEBDVDLib._IMSWebDVD_ResumeEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                MSWEBDVDLib._IMSWebDVD_SinkHelper sinkHelper = new MSWEBDVDLib._IMSWebDVD_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // Only the resume field is set, which lets remove_Resume tell this entry apart
                // from other events' sinks.
                sinkHelper.m_ResumeDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Unsubscribes one resume handler; a handler that was never added leaves the state
        /// unchanged.
        /// </summary>
        public void remove_Resume(MSWEBDVDLib._IMSWebDVD_ResumeEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                int eventSinkCount = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
                int index = 0;
                for (
                ; (index < eventSinkCount); 
                index = (index + 1)) {
                    MSWEBDVDLib._IMSWebDVD_SinkHelper sink = ((MSWEBDVDLib._IMSWebDVD_SinkHelper)(m_aEventSinkHelpers[index]));
                    if (((sink.m_ResumeDelegate != null) 
                                && sink.m_ResumeDelegate.Equals(handler))) {
                        // The entry is removed before the Unadvise call, as in the other remove
                        // methods.
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                        if ((eventSinkCount <= 1)) {
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes a menu-display handler in m_ShowMenuDelegate of a new, separately advised
        /// sink.
        /// </summary>
        public void add_ShowMenu(MSWEBDVDLib._IMSWebDVD_ShowMenuEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                MSWEBDVDLib._IMSWebDVD_SinkHelper sinkHelper = new MSWEBDVDLib._IMSWebDVD_SinkHelper();
                int cookie = 0;
                // Advise runs while the lock is held, so no remove can clear the connection point
                // in the middle of this add.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_ShowMenuDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes the oldest menu-display sink whose delegate equals the handler.
        /// </summary>
        public void remove_ShowMenu(MSWEBDVDLib._IMSWebDVD_ShowMenuEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                int eventSinkCount = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
                int index = 0;
                for (
                ; (index < eventSinkCount); 
                index = (index + 1)) {
                    MSWEBDVDLib._IMSWebDVD_SinkHelper sink = ((MSWEBDVDLib._IMSWebDVD_SinkHelper)(m_aEventSinkHelpers[index]));
                    if (((sink.m_ShowMenuDelegate != null) 
                                && sink.m_ShowMenuDelegate.Equals(handler))) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                        // The reset applies only when the count read before removal was 1.
                        if ((eventSinkCount <= 1)) {
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes a backward-playback handler through a new helper on the shared connection
        /// point.
        /// </summary>
        public void add_PlayBackwards(MSWEBDVDLib._IMSWebDVD_PlayBackwardsEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                MSWEBDVDLib._IMSWebDVD_SinkHelper sinkHelper = new MSWEBDVDLib._IMSWebDVD_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // The handler is stored in m_PlayBackwardsDelegate, separate from the
                // forward-playback field.
                sinkHelper.m_PlayBackwardsDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Unsubscribes one backward-playback handler; forward-playback sinks are never matched
        /// here.
        /// </summary>
        public void remove_PlayBackwards(MSWEBDVDLib._IMSWebDVD_PlayBackwardsEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                int eventSinkCount = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
                int index = 0;
                for (
                ; (index < eventSinkCount); 
                index = (index + 1)) {
                    MSWEBDVDLib._IMSWebDVD_SinkHelper sink = ((MSWEBDVDLib._IMSWebDVD_SinkHelper)(m_aEventSinkHelpers[index]));
                    if (((sink.m_PlayBackwardsDelegate != null) 
                                && sink.m_PlayBackwardsDelegate.Equals(handler))) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                        // A count of 1 before removal means the provider now holds no
                        // subscriptions at all.
                        if ((eventSinkCount <= 1)) {
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes a forward-playback handler stored in m_PlayForwardsDelegate.
        /// </summary>
        public void add_PlayForwards(MSWEBDVDLib._IMSWebDVD_PlayForwardsEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                MSWEBDVDLib._IMSWebDVD_SinkHelper sinkHelper = new MSWEBDVDLib._IMSWebDVD_SinkHelper();
                int cookie = 0;
                // Each call yields a distinct cookie, even for a repeated handler.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_PlayForwardsDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes the earliest forward-playback sink whose delegate equals the handler, then
        /// unadvises it.
        /// </summary>
        public void remove_PlayForwards(MSWEBDVDLib._IMSWebDVD_PlayForwardsEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                int eventSinkCount = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
                int index = 0;
                for (
                ; (index < eventSinkCount); 
                index = (index + 1)) {
                    MSWEBDVDLib._IMSWebDVD_SinkHelper sink = ((MSWEBDVDLib._IMSWebDVD_SinkHelper)(m_aEventSinkHelpers[index]));
                    if (((sink.m_PlayForwardsDelegate != null) 
                                && sink.m_PlayForwardsDelegate.Equals(handler))) {
                        // Taking the entry out first keeps the list free of this cookie even if
                        // Unadvise throws.
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                        if ((eventSinkCount <= 1)) {
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes a general DVD notification handler with the same lazy-init and per-handler
        /// advise sequence as the other events.
        /// </summary>
        public void add_DVDNotify(MSWEBDVDLib._IMSWebDVD_DVDNotifyEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                MSWEBDVDLib._IMSWebDVD_SinkHelper sinkHelper = new MSWEBDVDLib._IMSWebDVD_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // Stored in m_DVDNotifyDelegate; this field is the one that remove_DVDNotify
                // compares.
                sinkHelper.m_DVDNotifyDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Unsubscribes one DVD notification handler, oldest equal delegate first.
        /// </summary>
        public void remove_DVDNotify(MSWEBDVDLib._IMSWebDVD_DVDNotifyEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                int eventSinkCount = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
                int index = 0;
                for (
                ; (index < eventSinkCount); 
                index = (index + 1)) {
                    MSWEBDVDLib._IMSWebDVD_SinkHelper sink = ((MSWEBDVDLib._IMSWebDVD_SinkHelper)(m_aEventSinkHelpers[index]));
                    if (((sink.m_DVDNotifyDelegate != null) 
                                && sink.m_DVDNotifyDelegate.Equals(handler))) {
                        // The break below keeps the pre-removal loop bound from reaching past the
                        // shortened list.
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                        if ((eventSinkCount <= 1)) {
                            // Clearing the connection point here is what makes a later
                            // add_DVDNotify, or any other add, run Init again.
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Takes the object that exposes the connection points and only keeps it; no COM lookup or
        /// Advise happens until the first add.
        /// </summary>
        public _IMSWebDVD_EventProvider(object container) {
            // The cast requires the object to implement the connection-point container interface;
            // any other object makes construction throw InvalidCastException.
            m_ConnectionPointContainer = ((System.Runtime.InteropServices.UCOMIConnectionPointContainer)(container));
        }

        /// <summary>
        /// Disposal removes the object from the finalization queue. The class declares no
        /// finalizer, and C# does not let Dispose call Finalize directly.
        /// </summary>
        public void Dispose() {
            System.GC.SuppressFinalize(this);
        }
    }
}
