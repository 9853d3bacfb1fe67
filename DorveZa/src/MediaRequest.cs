namespace DorveZa
{
    //
    // place to warehouse class to support img2vcr application
    //
    #region mediaStatus
    [System.Serializable]
    public class MediaRequest
    {
        //
        // standard initialization
        //
        public MediaRequest(string title, BaseRemoteControl mediaStatus)
        {
            _title = title;
            _mediaStatus = mediaStatus;
        }

        public string _title;
        public BaseRemoteControl _mediaStatus;

    }
    #endregion
}
