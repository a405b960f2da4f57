/*
 * UserProfile for Xbox One that returns to idle on certain system notifications and moves the
 * inherited save/load state forward once per frame.
 */
using System;

public class XboxOneUserProfile : UserProfile {

    public XboxOneUserProfile() {
    }

    public void OnSystemNotification(uint notification, uint subnotification, EventArgs args) {
        switch (notification) {
            // Notification codes 6 and 8 return the profile to idle, and every other code is
            // ignored. Subnotification and args are not read.
            case 6:
            case 8:
                SetToIdle();
                break;

            default:
                break;
        }
    }

    public override void Update()
    {
        switch (m_state)
        {
            // A save request commits and returns to idle within the same update.
            case ProfileState.SaveRequested:
                m_serializer.Commit();
                SetToIdle();
                break;
            case ProfileState.Saving:
                break;
            case ProfileState.LoadRequested:
                // The state is not changed here, so this branch runs again on each update for as
                // long as the state stays LoadRequested.
                m_serializer.Load(m_profilePath);
                break;

            case ProfileState.Loading:
                break;
        }

        // The serializer is updated every frame, whatever the state.
        m_serializer.Update();
    }
}
