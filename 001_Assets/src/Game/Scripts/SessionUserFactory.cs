/*
 * Builds the SessionUser for a device ID. The Windows branch, the macOS branch and the fallback
 * all return the same base SessionUser built with the one-argument constructor.
 */
using UnityEngine;

public class SessionUserFactory
{
    public SessionUserFactory()
    {
    }

    public static SessionUser CreateSessionUser(int deviceId)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:
                return new SessionUser(deviceId);
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
                return new SessionUser(deviceId);
        }

        return new SessionUser(deviceId);
    }
}
