/*
 * DLC service whose queries report any DLC as neither owned nor installed. Its set requests fail
 * at once, with the handler called with false before the method returns. Every call logs a
 * warning; the query warnings include the DLC ID, and the set warnings state that ownership and
 * installation come from the store alone.
 */
using MIVIRO;

namespace Miviro.Engine.Bll
{
    public class PsnDlcService : DlcService
    {
        public PsnDlcService()
        {
        }

        /// <summary>
        /// Returns false for any dlcId, unknown or negative ones included, without any lookup.
        /// </summary>
        public override bool GetDlcOwned(int dlcId)
        {
            Logging.LogWarning("PsnDlcService.GetDlcOwned - no store licence confirms the ownership of DLC " + dlcId);
            return false;
        }

        public override void SetDlcOwned(int dlcId, bool owned, SetDlcOwnedCompletionHandler handler)
        {
            Logging.LogWarning("PsnDlcService.SetDlcOwned - the ownership of a DLC is set by the store only");
            handler(false);
        }

        public override bool GetDlcInstalled(int dlcId)
        {
            Logging.LogWarning("PsnDlcService.GetDlcInstalled - DLC " + dlcId + " is not installed");
            return false;
        }

        public override void SetDlcInstalled(int dlcId, bool installed, SetDlcInstalledCompletionHandler handler)
        {
            Logging.LogWarning("PsnDlcService.SetDlcInstalled - the installation of a DLC is done by the store only");
            handler(false);
        }
    }
}
