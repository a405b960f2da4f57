/*
 * Returns the platform factory's DLC service when it gives one. Otherwise it returns an
 * EmptyDlcService on macOS and Windows players and editors, and throws NotImplementedException
 * naming any other platform.
 */
using Miviro.Engine.Bll;
using Miviro.Engine.Dal;


using UnityEngine;
using System;

public class DlcServiceFactory
{
    public static DlcService CreateDlcService()
    {
        DlcService dlcService = BELVONIAFactory.CreateDlcService();
        
        if( dlcService != null )
        {
            return dlcService;
        }

        switch( Application.platform )
        {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:
                {
                    return new EmptyDlcService();
                }
            default:
                throw new NotImplementedException( Application.platform.ToString() );
        }
    }
}
