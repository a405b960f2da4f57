/*
 * Wraps one additive asynchronous scene load that is held back from activating. Start begins the
 * load by scene name or by build index, and Update is polled until the load waits for activation,
 * then reports the job once through the callback. Activate later lets Unity finish bringing the
 * scene in. Progress, IsDone and IsReady all read the same AsyncOperation and give zero or false
 * until Start has one.
 */
using System.IO;
using UnityEngine;

public class SceneLoadJob
{
    public enum LoadType
    {
        ByName,
        ByIndex
    }

    string			m_levelName;
    int             m_id = -1;
    int             m_index = -1;
    AsyncOperation	m_async;
    JobCompleted	m_callback;
    SceneLoadJob.LoadType    m_loadType = LoadType.ByName;

    /// <summary>
    /// The callback must not be null, since reading its Invoke method to build the delegate throws
    /// on null.
    /// </summary>
    public SceneLoadJob( JobCompleted callback, string sceneName, int id, int index = -1, LoadType loadType = LoadType.ByName ) {
        m_callback += callback.Invoke;
        m_levelName = sceneName;
        m_id = id;
        m_index = index;
        m_loadType = loadType;
    }

    public string LevelName {
        get { return m_levelName; }
        set { m_levelName = value; }
    }

    public int Index {
        get { return m_index; }
    }

    public int ID {
        get { return m_id; }
    }

    public float Progress {
        get {
            if(m_async == null) {
                return 0.0f;
            }
            return m_async.progress;
        }
    }

    public bool Start() {

		string scenename = m_levelName;

		switch (m_loadType) {
			case LoadType.ByName:
				scenename = "Legacy_" + Path.GetFileNameWithoutExtension (scenename);
				m_async = Application.LoadLevelAdditiveAsync (scenename);

				if (m_async == null) {
					Logging.LogError ("Level: " + scenename + " is not included in the build!");
				} else {
					// Holding activation keeps the loaded scene inactive until Activate, so the
					// caller decides when the switch happens.
					m_async.allowSceneActivation = false;
				}

				break;

			case LoadType.ByIndex:
				m_async = Application.LoadLevelAdditiveAsync (m_index);

				if (m_async == null) {
					Logging.LogError ("Level: " + m_index + " is not included in the build!");
				} else {
					m_async.allowSceneActivation = false;
				}

				break;
		}

        return false;
    }

    public bool Update() {

        if(IsReady()) {

            if(m_callback != null) {
                m_callback( this );
            }

            return true;
        }

        return false;
    }

    public bool IsDone() {
        if(m_async == null) {
            return false;
        }

        return m_async.isDone;
    }

    public bool IsReady() {
        if(m_async == null) {
            return false;
        }

        // Unity stops progress at 0.9 while activation is held back, so reaching it means the
        // scene is loaded and waiting for Activate.
        if(m_async.progress >= 0.9f) {
            return true;
        }

        return false;
    }

    public void Activate() {
        if(m_async != null) {
            m_async.allowSceneActivation = true;
        }
    }
}
