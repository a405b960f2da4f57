/*
 * DLC service that logs a warning on every call, reports nothing owned or installed, and fails
 * every set request. The set methods invoke their completion handler with false before returning,
 * so the caller sees the result inside the call itself.
 */
using MIVIRO;

namespace Miviro.Engine.Bll
{
	public class EmptyDlcService : DlcService
	{
		public EmptyDlcService()
		{
		}
	
		public override bool GetDlcOwned(int dlcId)
		{
			Logging.LogWarning("EmptyDlcService.GetDlcOwned - this method intentionally returns false!");
			return false;
		}

		public override void SetDlcOwned(int dlcId, bool owned, SetDlcOwnedCompletionHandler handler)
		{
			Logging.LogWarning("EmptyDlcService.SetDlcOwned - this method intentionally fails!");
			handler(false);
		}

		public override bool GetDlcInstalled(int dlcId)
		{
			Logging.LogWarning("EmptyDlcService.GetDlcInstalled - this method intentionally returns false!");
			return false;
		}

		public override void SetDlcInstalled(int dlcId, bool installed, SetDlcInstalledCompletionHandler handler)
		{
			Logging.LogWarning("EmptyDlcService.SetDlcInstalled - this method intentionally fails!");
			handler(false);
		}
	}
}
