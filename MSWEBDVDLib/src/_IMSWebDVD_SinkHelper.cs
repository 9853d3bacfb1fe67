/*
 * Receives event calls through the _IMSWebDVD interface and relays each one to a .NET delegate.
 * There is one public delegate field per interface method. Outside code assigns the handlers it
 * wants, and each interface method checks its own field and, when it is set, passes its arguments
 * through unchanged. A method whose field is null returns without doing anything, so a caller may
 * handle any subset of the events. The constructor starts every field at null or zero, so no event
 * reaches a handler until one is assigned.
 */
using System.Runtime.InteropServices;

namespace MSWEBDVDLib {
    /// <summary>
    /// With ClassInterfaceType.None, COM interop creates no class interface for this type, so COM
    /// clients can reach it only through the interfaces it implements, here _IMSWebDVD.
    /// </summary>
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    internal sealed class _IMSWebDVD_SinkHelper : _IMSWebDVD {
        /// <summary>
        /// Set to zero in the constructor; no member of this class reads or changes it afterwards,
        /// so any other value it holds is written by code outside the class.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Each delegate field is public and paired by name with one interface method; replacing or
        /// clearing a field takes effect on the next call of that method.
        /// </summary>
        public _IMSWebDVD_ReadyStateChangeEventHandler m_ReadyStateChangeDelegate;

        public _IMSWebDVD_UpdateOverlayEventHandler m_UpdateOverlayDelegate;

        public _IMSWebDVD_PlayPrevChapterEventHandler m_PlayPrevChapterDelegate;

        public _IMSWebDVD_PlayTitleEventHandler m_PlayTitleDelegate;

        public _IMSWebDVD_ReturnFromSubmenuEventHandler m_ReturnFromSubmenuDelegate;

        public _IMSWebDVD_StopEventHandler m_StopDelegate;

        public _IMSWebDVD_PlayNextChapterEventHandler m_PlayNextChapterDelegate;

        public _IMSWebDVD_ReplayChapterEventHandler m_ReplayChapterDelegate;

        public _IMSWebDVD_PlayChapterEventHandler m_PlayChapterDelegate;

        public _IMSWebDVD_PlayChapterInTitleEventHandler m_PlayChapterInTitleDelegate;

        public _IMSWebDVD_PlayAtTimeEventHandler m_PlayAtTimeDelegate;

        public _IMSWebDVD_PlayAtTimeInTitleEventHandler m_PlayAtTimeInTitleDelegate;

        public _IMSWebDVD_ChangeCurrentAngleEventHandler m_ChangeCurrentAngleDelegate;

        public _IMSWebDVD_ChangeCurrentSubpictureStreamEventHandler m_ChangeCurrentSubpictureStreamDelegate;

        public _IMSWebDVD_ChangeCurrentAudioStreamEventHandler m_ChangeCurrentAudioStreamDelegate;

        public _IMSWebDVD_PauseOnEventHandler m_PauseOnDelegate;

        public _IMSWebDVD_StillOffEventHandler m_StillOffDelegate;

        public _IMSWebDVD_SelectOrActivatButtonEventHandler m_SelectOrActivatButtonDelegate;

        public _IMSWebDVD_ResumeEventHandler m_ResumeDelegate;

        public _IMSWebDVD_ShowMenuEventHandler m_ShowMenuDelegate;

        public _IMSWebDVD_PlayBackwardsEventHandler m_PlayBackwardsDelegate;

        public _IMSWebDVD_PlayForwardsEventHandler m_PlayForwardsDelegate;

        public _IMSWebDVD_DVDNotifyEventHandler m_DVDNotifyDelegate;

        /// <summary>
        /// Hands the int argument to the handler as it arrives; with no handler assigned the call
        /// does nothing.
        /// </summary>
        public void ReadyStateChange(int a) {
            if (m_ReadyStateChangeDelegate != null) {
                m_ReadyStateChangeDelegate(a);
                return;


            }
        }

        /// <summary>
        /// The only event here without arguments, so the handler is invoked with an empty argument
        /// list.
        /// </summary>
        public void UpdateOverlay() {
            if (m_UpdateOverlayDelegate != null) {
                m_UpdateOverlayDelegate();
                return;


            }
        }

        /// <summary>
        /// Passes the bool straight through; this method and the single-bool methods after it
        /// differ only in which delegate field they read.
        /// </summary>
        public void PlayPrevChapter(bool a) {
            if (m_PlayPrevChapterDelegate != null) {
                m_PlayPrevChapterDelegate(a);
                return;


            }
        }

        public void PlayTitle(bool a) {
            if (m_PlayTitleDelegate != null) {
                m_PlayTitleDelegate(a);
                return;


            }
        }

        public void ReturnFromSubmenu(bool a) {
            if (m_ReturnFromSubmenuDelegate != null) {
                m_ReturnFromSubmenuDelegate(a);
                return;


            }
        }

        public void Stop(bool a) {
            if (m_StopDelegate != null) {
                m_StopDelegate(a);
                return;


            }
        }

        public void PlayNextChapter(bool a) {
            if (m_PlayNextChapterDelegate != null) {
                m_PlayNextChapterDelegate(a);
                return;


            }
        }

        public void ReplayChapter(bool a) {
            if (m_ReplayChapterDelegate != null) {
                m_ReplayChapterDelegate(a);
                return;


            }
        }

        public void PlayChapter(bool a) {
            if (m_PlayChapterDelegate != null) {
                m_PlayChapterDelegate(a);
                return;


            }
        }

        public void PlayChapterInTitle(bool a) {
            if (m_PlayChapterInTitleDelegate != null) {
                m_PlayChapterInTitleDelegate(a);
                return;


            }
        }

        public void PlayAtTime(bool a) {
            if (m_PlayAtTimeDelegate != null) {
                m_PlayAtTimeDelegate(a);
                return;


            }
        }

        public void PlayAtTimeInTitle(bool a) {
            if (m_PlayAtTimeInTitleDelegate != null) {
                m_PlayAtTimeInTitleDelegate(a);
                return;


            }
        }

        /// <summary>
        /// Like the other bool events, a missing handler means the notification is dropped rather
        /// than queued for a handler assigned later.
        /// </summary>
        public void ChangeCurrentAngle(bool a) {
            if (m_ChangeCurrentAngleDelegate != null) {
                m_ChangeCurrentAngleDelegate(a);
                return;


            }
        }

        public void ChangeCurrentSubpictureStream(bool a) {
            if (m_ChangeCurrentSubpictureStreamDelegate != null) {
                m_ChangeCurrentSubpictureStreamDelegate(a);
                return;


            }
        }

        public void ChangeCurrentAudioStream(bool a) {
            if (m_ChangeCurrentAudioStreamDelegate != null) {
                m_ChangeCurrentAudioStreamDelegate(a);
                return;


            }
        }

        public void PauseOn(bool a) {
            if (m_PauseOnDelegate != null) {
                m_PauseOnDelegate(a);
                return;


            }
        }

        public void StillOff(bool a) {
            if (m_StillOffDelegate != null) {
                m_StillOffDelegate(a);
                return;


            }
        }

        public void SelectOrActivatButton(bool a) {
            if (m_SelectOrActivatButtonDelegate != null) {
                m_SelectOrActivatButtonDelegate(a);
                return;


            }
        }

        public void Resume(bool a) {
            if (m_ResumeDelegate != null) {
                m_ResumeDelegate(a);
                return;


            }
        }

        /// <summary>
        /// Forwards both arguments in the order received, so a call with a menu ID and true reaches
        /// the handler as that same menu ID and true.
        /// </summary>
        public void ShowMenu(DVDMenuIDConstants a, bool b) {
            if (m_ShowMenuDelegate != null) {
                m_ShowMenuDelegate(a,b);
                return;


            }
        }

        public void PlayBackwards(bool a) {
            if (m_PlayBackwardsDelegate != null) {
                m_PlayBackwardsDelegate(a);
                return;


            }
        }

        public void PlayForwards(bool a) {
            if (m_PlayForwardsDelegate != null) {
                m_PlayForwardsDelegate(a);
                return;


            }
        }

        /// <summary>
        /// The two object arguments are forwarded without checks or conversion, so the handler must
        /// test their runtime types itself, and a null in either is passed on as null.
        /// </summary>
        public void DVDNotify(int a, object b, object c) {
            if (m_DVDNotifyDelegate != null) {
                m_DVDNotifyDelegate(a,b,c);
                return;


            }
        }

        /// <summary>
        /// Internal, so only code in this assembly can create a sink; the assignments below set
        /// every field to the value the runtime already gives a new object.
        /// </summary>
        internal _IMSWebDVD_SinkHelper() {
            m_dwCookie = 0;
            m_ReadyStateChangeDelegate = null;
            m_UpdateOverlayDelegate = null;
            m_PlayPrevChapterDelegate = null;
            m_PlayTitleDelegate = null;
            m_ReturnFromSubmenuDelegate = null;
            m_StopDelegate = null;
            m_PlayNextChapterDelegate = null;
            m_ReplayChapterDelegate = null;
            m_PlayChapterDelegate = null;
            m_PlayChapterInTitleDelegate = null;
            m_PlayAtTimeDelegate = null;
            m_PlayAtTimeInTitleDelegate = null;
            m_ChangeCurrentAngleDelegate = null;
            m_ChangeCurrentSubpictureStreamDelegate = null;
            m_ChangeCurrentAudioStreamDelegate = null;
            m_PauseOnDelegate = null;
            m_StillOffDelegate = null;
            m_SelectOrActivatButtonDelegate = null;
            m_ResumeDelegate = null;
            m_ShowMenuDelegate = null;
            m_PlayBackwardsDelegate = null;
            m_PlayForwardsDelegate = null;
            m_DVDNotifyDelegate = null;
        }
    }
}
