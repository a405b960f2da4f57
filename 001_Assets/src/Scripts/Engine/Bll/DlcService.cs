/*
 * Abstract service that reads a JSON manifest of DLC records when constructed, and mounts or
 * unmounts each DLC's AssetBundle by id. Mount and dismount requests are chained onto
 * m_currentRoutine, and OnUpdate advances it one step per call. Requests therefore run in arrival
 * order across frames. Ownership and installation are left to subclasses.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Miviro.Engine.Bll
{
	public abstract class DlcService : SystemService, IDlcService
	{
		private Dal.DlcRecord[] m_dlcRecords;
		/// <summary>
		/// A key's presence means the DLC is mounted; it is added only after a successful download.
		/// </summary>
		private Dictionary<uint, AssetBundle> m_mountedAssetBundles;
		/// <summary>
		/// Chain of pending routines; null when idle.
		/// </summary>
		private IEnumerator m_currentRoutine;

		public DlcService()
		{
			// ConstructRecords is virtual and called from this constructor, so an override runs
			// before the derived constructor's body.
			this.ConstructRecords( FilePaths.DlcManifestPath );
			this.m_mountedAssetBundles = new Dictionary<uint, AssetBundle>();
		}

		#region IDlcService implementation
        public abstract bool GetDlcOwned( int dlcId );
        public abstract void SetDlcOwned( int dlcId, bool owned, SetDlcOwnedCompletionHandler handler );

        public abstract bool GetDlcInstalled( int dlcId );
        public abstract void SetDlcInstalled( int dlcId, bool installed, SetDlcInstalledCompletionHandler handler );

		public int DlcRecordCount
		{
			get { return this.m_dlcRecords.Length; }
		}

		/// <summary>
		/// The index must lie in [0, DlcRecordCount).
		/// </summary>
		public Dal.DlcRecord GetDlcRecordByIndex( int index )
		{
			return this.m_dlcRecords[index];
		}

		public bool GetDlcMounted( int dlcId )
		{
			return this.m_mountedAssetBundles.ContainsKey( (uint)dlcId );
		}

		/// <summary>
		/// Only queues work, which nothing runs until OnUpdate. An id missing from the manifest
		/// gives a default record with DlcId 0, so the mount is dropped without calling the
		/// handler.
		/// </summary>
		public void SetDlcMounted( int dlcId, bool mounted, SetDlcMountedCompletionHandler handler )
		{
		    if( mounted )
		    {
				Dal.DlcRecord record = this.GetDlcRecord( dlcId );
				if( record.DlcId > 0 )
				{
					this.m_currentRoutine = this.ChainRoutines( this.m_currentRoutine, this.MountDlcRoutine( dlcId, FilePaths.DlcAssetBundlePath + "/" + record.AssetBundleFileName, handler ) );
				}
			}
		    else
		    {
				this.m_currentRoutine = this.ChainRoutines( this.m_currentRoutine, this.DismountDlcRoutine( dlcId, handler ) );
			}
		}
		#endregion

		public override void OnUpdate()
		{
			base.OnUpdate();

			// One MoveNext per call, so each routine's yield spans one update.
			if( this.m_currentRoutine != null )
			{
				if( this.m_currentRoutine.MoveNext() == false )
				{
					this.m_currentRoutine = null;
				}
			}
		}

        /// <summary>
        /// A read failure is logged, and parsing goes on with the empty string.
        /// </summary>
        protected virtual void ConstructRecords( string manifestFilePath )
        {
            string manifestJsonStr = string.Empty;
            try
            {
                using( StreamReader streamReader = new StreamReader( manifestFilePath ) )
                {
                    manifestJsonStr = streamReader.ReadToEnd();
                }
            }
            catch( System.Exception e )
            {
                Logging.LogError( e.ToString() );
            }

            // Each element of the top-level JSON list becomes one record, in order.
            JSONObject manifestJson = new JSONObject( manifestJsonStr );
            this.m_dlcRecords = new Dal.DlcRecord[manifestJson.list.Count];
            for( int i = 0; i < this.m_dlcRecords.Length; ++i )
            {
                this.m_dlcRecords[i] = new Dal.DlcRecord( manifestJson.list[i] );
            }
        }

		/// <summary>
		/// Returns a default record, whose DlcId is 0, when the id is not found.
		/// </summary>
		private Dal.DlcRecord GetDlcRecord( int dlcId )
		{
			Dal.DlcRecord target = new Dal.DlcRecord();
			for( int i = 0; i < this.m_dlcRecords.Length; ++i )
			{
				if( this.m_dlcRecords[i].DlcId == dlcId )
				{
					target = this.m_dlcRecords[i];
					break;
				}
			}

			return target;
		}

		/// <summary>
		/// Finishes whatever is left of the earlier chain before starting the new routine. Chaining
		/// again wraps the wrapper, which keeps queued requests in order.
		/// </summary>
		private IEnumerator ChainRoutines( IEnumerator first, IEnumerator second )
		{
			if( first != null )
			{
				while( first.MoveNext() )
				{
					yield return first.Current;
				}
			}
			while( second.MoveNext() )
			{
				yield return second.Current;
			}
		}

		/// <summary>
		/// Yields once per update until the download finishes, then stores the bundle and reports
		/// success, or logs and reports failure.
		/// </summary>
		private IEnumerator MountDlcRoutine( int dlcId, string filePath, SetDlcMountedCompletionHandler handler )
		{
			WWW download = new WWW( filePath );
			while( download.isDone == false )
			{
				yield return null;
			}
			if( string.IsNullOrEmpty( download.error ) == true )
			{
				// Assigning through the indexer replaces any bundle already stored under this id.
				this.m_mountedAssetBundles[(uint)dlcId] = download.assetBundle;
				handler.Invoke( true );
			}
			else
			{
				Debug.LogError( download.error );
				handler.Invoke( false );
			}
		}

		private IEnumerator DismountDlcRoutine( int dlcId, SetDlcMountedCompletionHandler handler )
		{
			yield return null;

			// The indexer throws KeyNotFoundException if this id was never mounted.
			AssetBundle assetBundle = this.m_mountedAssetBundles[(uint)dlcId];
			this.m_mountedAssetBundles.Remove( (uint)dlcId );

			// Passing true also unloads objects that were loaded from the bundle.
			assetBundle.Unload( true );
			handler.Invoke( true );
		}
    }
}
