/*
 * Base local user with an ID, an input device ID and a sign-in-in-progress flag. Its virtual
 * members return placeholder answers (no texture, empty gamer tag, signed in, not a guest) for
 * subclasses to override. Both constructors call the virtual InitializeProfile after storing the
 * IDs, so a subclass override runs before that subclass's own constructor body.
 */
using UnityEngine;

public class SessionUser
{
    public const int INVALID_USER_ID = -1;

    private bool m_signingIn = false;
    int m_deviceId = INVALID_USER_ID;
    int m_id = INVALID_USER_ID;


    public SessionUser(int id, int deviceId)
    {
        m_deviceId = deviceId;
        m_id = id;
        InitializeProfile();
    }

    public SessionUser(int deviceId)
    {
        m_deviceId = deviceId;
        // Uses the device ID as the user ID as well, so lookups by ID and by device ID find such a
        // user the same way.
        m_id = deviceId;
        InitializeProfile();
    }

    public int DeviceID
    {
        get { return m_deviceId; }
    }

    /// <summary>
    /// Changes only the device ID, so a user built with the one-argument constructor keeps its old
    /// ID afterwards.
    /// </summary>
    public void SetDeviceId(int id)
    {
        m_deviceId = id;
    }

    public int ID
    {
        get { return m_id; }
        protected set { m_id = value; }
    }

    public virtual Texture2D Texture
    {
        get { return null; }
    }

    public virtual bool IsTextureValid
    {
        get { return false; }
    }

    public virtual string GamerTag
    {
        get { return string.Empty; }
    }

    public virtual bool IsSignedIn
    {
        get { return true; }
    }

    public virtual bool IsGuest
    {
        get { return false; }
    }

	/// <summary>
	/// StartSignIn and FinishSignIn only toggle IsSigningIn; they do not change IsSignedIn.
	/// </summary>
	public void StartSignIn()
	{
		m_signingIn = true;
	}

    public void FinishSignIn()
    {
        m_signingIn = false;
    }

	public bool IsSigningIn
    {
        get { return m_signingIn; }
    }

    public virtual void Refresh()
    {
        // Empty
    }

    public virtual void InitializeProfile()
    {
        // Empty
    }

    public virtual void Update()
    {
        // Empty
    }
}
