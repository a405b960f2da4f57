namespace Miviro.Engine.Bll {
	/// <summary>
	/// Ownership and installation always report false. Both setters always refuse and call the
	/// handler synchronously with false, so a null handler throws.
	/// </summary>
	public class XblDlcService : DlcService
    {
        public XblDlcService() { }

        public override bool GetDlcOwned(int dlcId)
        {
            Logging.LogWarning("XblDlcService.GetDlcOwned - no store licence confirms the ownership of DLC " + dlcId);
            return false;
        }

        public override void SetDlcOwned(int dlcId, bool owned, SetDlcOwnedCompletionHandler handler)
        {
            Logging.LogWarning("XblDlcService.SetDlcOwned - the ownership of a DLC is set by the store only");
            handler(false);
        }

        public override bool GetDlcInstalled(int dlcId)
        {
            Logging.LogWarning("XblDlcService.GetDlcInstalled - DLC " + dlcId + " is not installed");
            return false;
        }

        public override void SetDlcInstalled(int dlcId, bool installed, SetDlcInstalledCompletionHandler handler)
        {
            Logging.LogWarning("XblDlcService.SetDlcInstalled - the installation of a DLC is done by the store only");
            handler(false);
        }
    }
}
