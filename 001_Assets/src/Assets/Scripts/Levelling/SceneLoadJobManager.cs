/*
 * Keeps the scene load jobs in flight, keyed by id, starts at most one per id, and polls them
 * every frame. A job whose Update returns true has already fired its callback. Such jobs are
 * collected first and removed after the loop, because removing dictionary entries while
 * enumerating it would throw.
 */
using System.Collections.Generic;
using System.Linq;

public class SceneLoadJobManager
{
    public Dictionary<int, SceneLoadJob>	m_jobs;
    private List<int>						m_deleteList;

    public SceneLoadJobManager() {
        m_jobs = new Dictionary<int, SceneLoadJob>();
        m_deleteList = new List<int>();
    }

    public void StopCompilerWarning() {
    }

    public int Count {
        get { return m_jobs.Count; }
    }

    /// <summary>
    /// idx is a position in enumeration order, not a job id; outside the range the answer is -1.
    /// </summary>
    public int GetJobID( int idx ) {
        if(idx < 0 || idx >= m_jobs.Count) {
            return -1;
        }

        return m_jobs.ElementAt( idx ).Value.ID;
    }

    public float GetJobProgress( int idx ) {
        if(idx < 0 || idx >= m_jobs.Count) {
            return 0.0f;
        }

        return m_jobs.ElementAt( idx ).Value.Progress;
    }

    public bool LoadScene( int id, JobCompleted callback, int index = -1, SceneLoadJob.LoadType loadType = SceneLoadJob.LoadType.ByName ) {

        // A request for an id that already has a job returns false, so one id never has two loads
        // running.
        if(!m_jobs.ContainsKey( id )) {

			switch (loadType) {
				case SceneLoadJob.LoadType.ByName:
					// By name, the id is looked up in the zone list and that zone's map name
					// becomes the scene; an unknown id or a def that is not a ZoneDef returns
					// false.
					Def zone = ZoneManager.Instance.Zonelist.FindByID(id );
					if(zone == null) {
						Logging.Log( "SceneLoadJobManager.LoadScene can not find ID: " + id );
						return false;
					}

					ZoneDef zd = zone as ZoneDef;
					if(zd == null) {
						return false;
					}

					SceneLoadJob job = new SceneLoadJob(callback, zd.Mapname, zone.ID, index, loadType);
					job.Start();
					m_jobs.Add( id, job );
					return true;

				case SceneLoadJob.LoadType.ByIndex:
					// By index no lookup happens: the index alone picks the scene and the id only
					// keys the job.
					SceneLoadJob loadJob = new SceneLoadJob(callback, string.Empty, id, index, loadType);
					loadJob.Start();
					m_jobs.Add( id, loadJob );
					return true;
			}
        }

        return false;
    }

    public void Update() {
        m_deleteList.Clear();

        foreach(KeyValuePair<int, SceneLoadJob> job in m_jobs) {
            if(job.Value.Update()) {
                m_deleteList.Add( job.Value.ID );
            }
        }

        foreach(int id in m_deleteList) {
            DeleteJob( id );
        }
    }

    public void DeleteJob( int id ) {
        m_jobs.Remove( id );
    }
}
