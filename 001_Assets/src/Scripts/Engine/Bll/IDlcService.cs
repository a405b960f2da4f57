/*
 * Declares a DLC service whose records are read by index up to a count, with owned, installed and
 * mounted flags read synchronously and set through calls that report success to a completion
 * handler.
 */
namespace Miviro.Engine.Bll {
    public interface IDlcService {
        int DlcRecordCount { get; }
        /// <summary>
        /// Pairs with DlcRecordCount so callers can enumerate records by index.
        /// </summary>
        Miviro.Engine.Dal.DlcRecord GetDlcRecordByIndex(int idx);
        bool GetDlcOwned(int dlcId);
        void SetDlcOwned(int dlcId, bool owned, SetDlcOwnedCompletionHandler handler);
        bool GetDlcInstalled(int dlcId);
        void SetDlcInstalled(int dlcId, bool installed, SetDlcInstalledCompletionHandler handler);
        bool GetDlcMounted(int dlcId);
        void SetDlcMounted(int dlcId, bool mounted, SetDlcMountedCompletionHandler handler);
    }

    public delegate void SetDlcInstalledCompletionHandler(bool wasSuccessful);

    public delegate void SetDlcMountedCompletionHandler(bool wasSuccessful);

    public delegate void SetDlcOwnedCompletionHandler(bool wasSuccessful);
}
