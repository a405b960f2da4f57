using UnityEngine;

/* This should be attached to any objects that exhibit a steady mechanical ascent or descent towards a specific destination.  
 * It differs in some way from interpolating towards some arbitrary destination by being more episodic in its movements. */
public class SlideObject : MonoBehaviour
{
    // Started climbing a rope.
    private bool sliding = false;
    
	// Use this for initialization
	void Start()
    {
        // Without a girl or an animation controller at Start, this object never subscribes and so
        // never slides.
        GameObject player = PlayerManager.GetPlayer(ActorType.Girl);
        if (player)
        {
            HumanoidAnimController anim = player.GetComponent<HumanoidAnimController>();
            if (anim)
            {
                anim.RopeEventHappened += StartSliding;
            }
        }
	}
    
    void StartSliding(HumanoidAnimController humanCtrl, TraversalArgs args)
    {
        // Only a Mount event starts the slide, and any other rope event stops it.
        if (args.m_event == TraversalEventType.Mount)
        {
            sliding = true;
        }
        else
        {
            sliding = false;
        }
    }
	
	// Called once per frame.
	void Update()
    {
        if (sliding)
        {
            Vector3 slide = transform.position;
            // Drifts 0.10 units per second toward negative x whatever the frame rate, so 2 seconds
            // of sliding moves it 0.2 units.
            slide.x -= 0.10f * Time.deltaTime;
            transform.position = slide;
        }
	}
}
