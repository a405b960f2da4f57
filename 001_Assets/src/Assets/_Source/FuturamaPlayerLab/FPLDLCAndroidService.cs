using UnityEngine;
using Miviro.Engine.Bll;

/// <summary>
/// This DLC service has no records. Every query answers not owned or not installed, and every set
/// reports failure.
/// </summary>
public class FPLDLCAndroidService : DlcService
{
	protected override void ConstructRecords(string manifestFilePath)
	{
		// No manifest is read, and manifestFilePath is ignored.
		return;
	}
	/// <summary>
	/// Return whether the player owns the DLC
	/// </summary>
	/// <param name="dlcId">The ID of the DLC</param>
	/// <returns>
	/// The value of owned
	/// </returns>
	public override bool GetDlcOwned(int dlcId)
	{
		// The log text names EmptyDlcService rather than this class.
		Logging.LogWarning("EmptyDlcService.GetDlcOwned - this method intentionally returns false!");
		return false;
	}

	/// <summary>
	/// Set whether the player owns the DLC
	/// </summary>
	/// <param name="dlcId">The ID of the DLC</param>
	/// <param name="owned">The value of the owned</param>
	/// <param name="handler">Called after the DLC is saved.</param>
	public override void SetDlcOwned(int dlcId, bool owned, SetDlcOwnedCompletionHandler handler)
	{
		Logging.LogWarning("EmptyDlcService.SetDlcOwned - this method intentionally fails!");
		// The handler is called synchronously with false before the method returns, so it must not
		// be null.
		handler.Invoke(false);
	}

	/// <summary>
	/// Return whether the DLC is installed
	/// </summary>
	/// <param name="dlcId">The ID of the DLC</param>
	public override bool GetDlcInstalled(int dlcId)
	{
		Logging.LogWarning("EmptyDlcService.GetDlcInstalled - this method intentionally returns false!");
		return false;
	}

	/// <summary>
	/// Set whether the DLC is installed
	/// </summary>
	/// <param name="dlcId">The ID of the DLC</param>
	/// <param name="installed">The value of the installed</param>
	/// <param name="handler">Called after the DLC is saved.</param>
	public override void SetDlcInstalled(int dlcId, bool installed, SetDlcInstalledCompletionHandler handler)
	{
		Logging.LogWarning("EmptyDlcService.SetDlcInstalled - this method intentionally fails!");
		handler.Invoke(false);
	}
}
