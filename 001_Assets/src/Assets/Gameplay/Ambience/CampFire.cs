/*
 * Runs a fire that fades in at sunset and fades out at sunrise, and that the girl can toggle by
 * interacting with it. Start subscribes to the active zone's time-of-day events and sets the
 * MorphGroup to 0 by day or 1 by night. Those events start m_fadeTimer, and Update drives the
 * MorphGroup from the timer's elapsed time over m_fadeTime. When m_rest is set, finishing an
 * interaction also calls OnIgnite, which lights the fire, shows the checkpoint and tells the
 * companion to curl up.
 */
using UnityEngine;

public class FireObject : CharacterDelegateListener
{
    public GameObject           m_fireObject;

    public bool                 m_nightOnly = true;
    public bool                 m_checkpointOnActivate = true;

    public float                m_fadeTime = 2.0f;

    public bool                 m_rest;
    public CheckpointTrigger    m_checkpoint;

    private Timer               m_fadeTimer;
    private bool                m_fadeIn = true;

    public void
    Start()
    {
        // The timer is created before the zone checks so that Update, which calls IsTiming
        // unconditionally, has a timer even when Start returns early.
        m_fadeTimer = new Timer();

        Zone z = ZoneManager.Instance.ActiveZoneObject;

        if(z == null)
        {
            Logging.LogError("Zone not found");
            return;
        }

        EnvironmentManager em = z.EnvironmentManager;

        if(em == null)
        {
            Logging.LogError("EnvironmentManager not found");
            return;
        }

        em.TimeOfDayEventOccurred += OnTimeOfDayEvent;
        
        bool isDay = em.IsDayTime;

        MorphGroup mG = GetComponent<MorphGroup>();

        if(isDay && mG)
        {
            GetComponent<MorphGroup>().SetValue(0);
        }

        if(!isDay && mG)
        {
            GetComponent<MorphGroup>().SetValue(1.0f);
        }

        // With m_checkpointOnActivate set, the checkpoint stays hidden until OnIgnite shows it
        // again.
        if(m_checkpointOnActivate && m_checkpoint != null)
        {
            m_checkpoint.gameObject.SetActive(false);
        }
    }

    public void
    Update()
    {
        if(m_fadeTimer.IsTiming())
        {
            // fadeT rises from 0 to 1 across m_fadeTime. With the default 2 seconds, 1.5 seconds
            // elapsed gives 0.75, so a fade-in sets 0.75 and a fade-out sets 0.25.
            float fadeT = m_fadeTimer.GetElapsed() / m_fadeTime;

            MorphGroup mG = GetComponent<MorphGroup>();

            if(mG != null)
            {
                if(m_fadeIn)
                {
                    GetComponent<MorphGroup>().SetValue(fadeT);
                }
                else
                {
                    GetComponent<MorphGroup>().SetValue(1 - fadeT);
                }
            }

            if(fadeT >= 1.0f)
            {
                m_fadeTimer.StopTiming();
            }

            // The fire object is hidden once fadeT reaches 0.95. This means 1.9 seconds into a 2
            // second fade-out.
            if(!m_fadeIn && 1 - fadeT <= 0.05)
            {
                 m_fireObject.SetActive(false);
            }
        }
    }

    public override void 
    SetupDelegates(ActorType type)
    {
        if(type == ActorType.Girl)
        {
            GameObject    pGirl = PlayerManager.GetPlayer(ActorType.Girl);
            GirlAnimController gc = pGirl.GetComponent<GirlAnimController>();

            if(gc)
            {
                gc.InteractionOccurred += OnGirlInteract;
            }
        }
    }

    private void
    OnGirlInteract(CharacterAnimBase girlCtrl, InteractionArgs args)
    {
        if(args.m_object != this.gameObject)
        {
            return;
        }

        // The start of the interaction only sets the LightLamp flag, and only when m_rest is set.
        // The fire is toggled when the interaction ends.
        if(args.m_started)
        {
            if(m_rest)
            {
                girlCtrl.SetAnimFlag("LightLamp", true);
            }
        }
        else
        {
            m_fireObject.SetActive(!m_fireObject.activeSelf);
            
            if(m_rest)
            {
                OnIgnite();
            }
        }
    }

    public void
    OnIgnite()
    {
        Logging.Log("ZZZzzzz");
        m_fireObject.SetActive(true);

        if(m_checkpointOnActivate && m_checkpoint != null)
        {
            m_checkpoint.gameObject.SetActive(true);
        }

        SaveLoadManager slmanager = Game.AcquireComponent<SaveLoadManager>();

        if(slmanager != null)
        {
        }

        FoxAnimController fAnim = PlayerManager.GetComponent<FoxAnimController>(ActorType.Companion);
        fAnim.SetAnimFlag("CurlUp", true);

        if(GameObjectUniqueSingleton<Game>.HasInstance())
        {
            TimerManager tm = Game.Acquire<TimerManager>();

            if(tm != null)
            {
                tm.CreateOneShotTimer(4.0f, OnTimerExpired);
            }
        }
    }

    private void
    OnTimerExpired()
    {
    }

    public void
    OnTimeOfDayEvent(TimeOfDayEventArgs args)
    {
        // With m_nightOnly false, sunset and sunrise are ignored, and the fire keeps whatever
        // state interaction left it in.
        if(!m_nightOnly)
        {
            return;
        }

        if(args.TimeOfDay == TimeOfDayEventType.Sunset)
        {
            Logging.Log("Adding fire pit...");
            
            m_fadeTimer.StartTiming();

            // The fire is shown at once so the fade-in is visible. On sunrise it stays shown until
            // Update hides it near the end of the fade-out.
            m_fireObject.SetActive(true);

            m_fadeIn = true;
        }
        else if(args.TimeOfDay == TimeOfDayEventType.Sunrise)
        {
            Logging.Log("Removing fire...");
            m_fadeTimer.StartTiming();
            m_fadeIn = false;
        }
    }
}
