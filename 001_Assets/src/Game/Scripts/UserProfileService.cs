/*
 * Owns the single master UserProfile, creates it in OnStart, ticks it every frame in OnUpdate and
 * hands it out through GetMasterProfile. GetMasterProfile returns null before OnStart. OnUpdate
 * calls the profile's Update without a null check, so it depends on OnStart having run.
 */
using UnityEngine;
using MIVIRO;

public class UserProfileService : SystemService, IUserProfileService
{
	private UserProfile m_masterProfile;

	public UserProfileService()
		: base()
	{
	}

	#region MIVIRO.IUserProfileService overrides

	public UserProfile GetMasterProfile()
	{
		return m_masterProfile;
	}

	#endregion

	public override void OnStart()
	{
		m_masterProfile = new UserProfile();
	}

	public override void OnUpdate()
	{
		m_masterProfile.Update();
	}

	public override void OnDrawDebugGUI()
	{
		base.OnDrawDebugGUI ();

        Rect profService = new Rect(Screen.width * 0.85f, Screen.height * 0.5f, Screen.width * 0.15f, Screen.height * 0.25f); 
        GUI.Box(profService, "UserProfileService");

        float currentY = 50;
        Rect textRect = new Rect(profService.x + 2, profService.y + currentY, profService.width - 4, 25);
        GUI.Label(textRect, "Profile: " + (m_masterProfile != null ? "OK" : "INVALID"));

        if ( m_masterProfile != null && m_masterProfile.GamestateSerializer != null)
        {
            currentY += 25f;
            Rect typeRect = new Rect(profService.x + 2, profService.y + currentY, profService.width - 4, 25);
            GUI.Label(typeRect, "Type: " + m_masterProfile.GamestateSerializer.GetName());
        }
	}
}
