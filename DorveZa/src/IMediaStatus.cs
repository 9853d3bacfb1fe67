/*
 * Declares a boolean-returning status-update contract and a matching callback delegate.
 */
namespace DorveZa
{
  public interface IMediaStatus
  {
    bool StatusUpdate(string status);
  }
  public delegate bool StatusUpdateCallback(string title);
}
