/*
 * Keeps selected scene objects, rope-link rigidbodies and character components running only while
 * they lie near the area the main camera sees at the player's depth. Once the player object
 * appears, Update calls FindGameObjectsOfInterest to sort the scene's Transforms into three
 * parallel array pairs, each target with a radius, and deactivates all whole-object targets. After
 * that, each frame compares each target's XY distance from the camera, minus its radius, with half
 * the view diagonal plus padding. Whole objects are processed in quarter slices across frames
 * through nStartUpdateAt, while rigidbodies and characters are checked every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectDisabler : MonoBehaviour
{
	/// <summary>
	/// Padding in world units added to the visible half-diagonal before distances are compared;
	/// Start replaces it with OptimizePadding when that value is above zero.
	/// </summary>
	private float m_fudgeDistance = 12.0f;
	
	private bool bLogActivations = false;
	
	private GameObject goPlayer = null;
	private bool bInited = false;
	
	/// <summary>
	/// Parallel arrays: aObjSize[i] is the radius of aObjs[i] from CalcTotalBounds, subtracted from
	/// its distance so that large objects wake earlier. FindGameObjectsOfInterest replaces both
	/// together, so indices stay aligned.
	/// </summary>
	private Transform[] aObjs = new Transform[0];
	private float[] aObjSize = new float[0];
	
	/// <summary>
	/// Rigidbodies are switched through isKinematic rather than deactivated; aComponentsSize holds
	/// their matching radii.
	/// </summary>
	private Rigidbody[] aComponents = new Rigidbody[0];
	private float[] aComponentsSize = new float[0];
	
	/// <summary>
	/// Characters have individual components toggled instead of the whole object; aCharactersSize
	/// holds their matching radii.
	/// </summary>
	private CharacterOptimizePackage[] aCharacters = new CharacterOptimizePackage[0];
	private float[] aCharactersSize = new float[0];
	
	/// <summary>
	/// Start index of the next slice of aObjs, shared by Update and UpdateDisableAll. It is reset
	/// to 0 after each rebuild so that a shorter array is not entered mid-way.
	/// </summary>
	private int nStartUpdateAt = 0;
	
	private ConsoleVariable m_optimizeSledgehammer;
	private ConsoleVariable m_optimizePadding;
	
	private void Awake()
	{
		m_optimizeSledgehammer = new ConsoleVariable( "OptimizeBySledgehammer" );
		m_optimizePadding = new ConsoleVariable( "OptimizePadding" );
	}
	
	// Use this for initialization
	void Start ()
	{
		// Only positive values override the padding; 0 or a negative value keeps 12.
		if ( m_optimizePadding.Integer > 0 )
		{
			m_fudgeDistance = m_optimizePadding.Integer;
		}
	}
	
	/// <summary>
	/// Switches targets off: whole objects in slices of a tenth of aObjs per call, and all
	/// rigidbodies and characters on every call. For example, 25 objects give (25+9)/10 = 3 objects
	/// per call.
	/// </summary>
	private void UpdateDisableAll()
	{
		int nObjsPerLoop = (aObjs.Length+9)/10;
		int nStart = nStartUpdateAt;
		int nEnd = nStartUpdateAt+nObjsPerLoop;
		// The slice is clamped at the end and wraps to 0. For example, with 25 objects and a start
		// of 24, the end of 27 is clamped to 25 and the next call starts at 0.
		if ( nEnd >= aObjs.Length )
		{
			nEnd = aObjs.Length;
			nStartUpdateAt = 0;
		}
		else
		{
			nStartUpdateAt = nEnd;
		}
		
		for ( int i=nStart; i<nEnd; i++ )
		{
			if ( aObjs[i] != null )
			{
				if ( aObjs[i].gameObject.activeSelf == true )
				{
					aObjs[i].gameObject.SetActive(false);
				}
			}
		
		}
		
		for ( int i=0; i<aComponents.Length; i++ )
		{
			if ( aComponents[i] != null )
			{
				GameObject go = aComponents[i].gameObject;
				// Unity's bool conversion treats a destroyed object as false, so stale entries are
				// skipped.
				if ( go == false )
				{
					continue;
				}
				if ( aComponents[i].isKinematic != true )
				{
					aComponents[i].isKinematic = true;
				}
			}
		}
		
		for ( int i=0; i<aCharacters.Length; i++ )
		{
			EnableCharacterComponents( aCharacters[i], false );
		}
	}
	
	// Update is called once per frame
	void Update ()
	{	
		// This test is true both for null and for a destroyed player. A newly found player clears
		// bInited, which forces a fresh scan below.
		if ( goPlayer == false )
		{
			goPlayer = PlayerManager.GetPlayer( ActorType.Girl );
			if ( goPlayer != null )
			{
				if ( bLogActivations == true )
				{
					Logging.Log( "GameObjectDisabler:  Found player" );
				}
				bInited = false;
			}
		}
		
		if ( goPlayer != null )
		{
			if ( bInited == false )
			{
				bInited = true;
				
				// The scan must run before the loop below, because it first reactivates the old
				// targets and then replaces aObjs.
				FindGameObjectsOfInterest();
				
				// Turn everything off, because the first camera found is usually fine for preplacement
				for ( int i=0; i<aObjs.Length; i++ )
				{
					if ( bLogActivations == true )
					{
						Logging.Log( "GameObjectDisabler:  Deactivating: " + aObjs[i].name );
					}
					// Every whole-object target starts inactive, and the sliced loop below turns
					// the nearby ones back on within the next four frames.
					aObjs[i].gameObject.SetActive(false);
				}
			}
			
			Camera cCamera = Camera.main;
			if ( cCamera == null )
			{
				return;
			}
			
			// Frustum height at the player's depth is 2·d·tan(fov/2). With the camera 10 units
			// away and a 60° fov, the height is about 11.55. A 16:9 aspect gives a width of about
			// 20.53, a half-diagonal of about 11.78, and about 23.78 after the default padding of
			// 12.
			float fHeight = 2.0f * Mathf.Abs( goPlayer.transform.position.z - cCamera.transform.position.z )
							* Mathf.Tan( cCamera.fieldOfView * 0.5f * Mathf.Deg2Rad );
			float fWidth = fHeight * cCamera.aspect;
			float fCheckDistance = Mathf.Sqrt( fHeight*0.5f*(fHeight*0.5f) + fWidth*0.5f*(fWidth*0.5f) );
			
			fCheckDistance += m_fudgeDistance;
			
			Vector3 pos = cCamera.transform.position;
			
			// A quarter of aObjs is handled per frame, rounded up. With 10 objects, (10+3)/4 = 3,
			// giving the slices 0–3, 3–6, 6–9 and 9–10 before the index wraps to 0.
			int nObjsPerLoop = (aObjs.Length+3)/4;
			int nStart = nStartUpdateAt;
			int nEnd = nStartUpdateAt+nObjsPerLoop;
			if ( nEnd >= aObjs.Length )
			{
				nEnd = aObjs.Length;
				nStartUpdateAt = 0;
			}
			else
			{
				nStartUpdateAt = nEnd;
			}
			
			for ( int i=nStart; i<nEnd; i++ )
			{
				if ( aObjs[i] != null )
				{
					Vector3 v = aObjs[i].position-pos;
					// Distance is measured in the XY plane only, so the z gap is ignored.
					// Subtracting the radius lets an object count as near once its bounds could
					// reach the check circle.
					float fDistance = Mathf.Sqrt( v.x*v.x + v.y*v.y );
					fDistance -= aObjSize[i];
					if ( fDistance < fCheckDistance )
					{
						if ( aObjs[i].gameObject.activeSelf == false )
						{
							if ( bLogActivations == true )
							{
								Logging.Log( "GameObjectDisabler:  Activating: " + aObjs[i].name );
							}
							aObjs[i].gameObject.SetActive(true);
						}
					}
					else
					{
						if ( aObjs[i].gameObject.activeSelf == true )
						{
							if ( bLogActivations == true )
							{
								Logging.Log( "GameObjectDisabler:  Deactivating: " + aObjs[i].name );
							}
							aObjs[i].gameObject.SetActive(false);
						}
					}
				}
			}
			
			for ( int i=0; i<aComponents.Length; i++ )
			{
				if ( aComponents[i] != null )
				{
					Transform trans = aComponents[i].transform;
					if ( trans == false )
					{
						continue;
					}
					Vector3 v = trans.position-pos;
					float fDistance = Mathf.Sqrt( v.x*v.x + v.y*v.y );
					fDistance -= aComponentsSize[i];
					if ( fDistance < fCheckDistance )
					{
						if ( aComponents[i].isKinematic == true )
						{
							if ( bLogActivations == true )
							{
								Logging.Log( "GameObjectDisabler:  Activating rigidbody on: " + trans.name );
							}
							aComponents[i].isKinematic = false;
						}
					}
					else
					{
						if ( aComponents[i].isKinematic == false )
						{
							if ( bLogActivations == true )
							{
								Logging.Log( "GameObjectDisabler:  Deactivating rigidbody on: " + trans.name );
							}
							aComponents[i].isKinematic = true;
						}
					}
				}
			}
			
			// Every character is re-enabled or re-disabled each frame, whether or not its state
			// changed.
			for ( int i=0; i<aCharacters.Length; i++ )
			{
				Transform trans = aCharacters[i].obj;
				if ( trans == false )
				{
					continue;
				}
				
				Vector3 v = trans.position-pos;
				float fDistance = Mathf.Sqrt( v.x*v.x + v.y*v.y );
				fDistance -= aCharactersSize[i];
				if ( fDistance < fCheckDistance )
				{
					if ( bLogActivations == true )
					{
						Logging.Log( "GameObjectDisabler:  Enabling components on: " + trans.name );
					}
					EnableCharacterComponents( aCharacters[i], true );
				}
				else
				{
					if ( bLogActivations == true )
					{
						Logging.Log( "GameObjectDisabler:  Disabling components on: " + trans.name );
					}
					EnableCharacterComponents( aCharacters[i], false );
				}
			}
		}
	}
	
	/// <summary>
	/// Sets enabled on each component present in the package unless OptimizeComponentExemption
	/// marks it exempt. The Animator has no exemption check, and the renderers are skipped as a
	/// group when ExemptRenderers is set. A package whose obj is gone is left alone.
	/// </summary>
	private void EnableCharacterComponents( CharacterOptimizePackage pkg, bool enable )
	{
		if ( pkg.obj == null )
		{
			return;
		}
		
		if ( pkg.actorCtrl != null )
		{
			if ( pkg.exemption == null || pkg.exemption.ComponentIsExempt(pkg.actorCtrl) == false )
			{
				pkg.actorCtrl.enabled = enable;
			}
		}
		if ( pkg.pathCtrl != null )
		{
			if ( pkg.exemption == null || pkg.exemption.ComponentIsExempt(pkg.pathCtrl) == false )
			{
				pkg.pathCtrl.enabled = enable;
			}
		}
		if ( pkg.ai != null )
		{
			if ( pkg.exemption == null || pkg.exemption.ComponentIsExempt(pkg.ai) == false )
			{
				// When disabling, a SkyPeopleAI that is not absconding has only that component
				// switched off, and ai is left as it is. On enable, or when there is no skyAI or
				// it is absconding, ai itself is set.
				if ( enable == false && pkg.skyAI != null && pkg.skyAI.IsAbsconding == false )
				{
					pkg.skyAI.enabled = false;
				}
				else
				{
					pkg.ai.enabled = enable;
				}
			}
		}
		if ( pkg.animCtrl != null )
		{
			if ( pkg.exemption == null || pkg.exemption.ComponentIsExempt(pkg.animCtrl) == false )
			{
				pkg.animCtrl.enabled = enable;
			}
		}
		if ( pkg.animator != null )
		{	
			pkg.animator.enabled = enable;
		}
		if ( pkg.effects != null )
		{
			if ( pkg.exemption == null || pkg.exemption.ComponentIsExempt(pkg.effects) == false )
			{
				pkg.effects.enabled = enable;
			}
		}
		if ( pkg.audio != null )
		{
			if ( pkg.exemption == null || pkg.exemption.ComponentIsExempt(pkg.audio) == false )
			{
				pkg.audio.enabled = enable;
			}
		}
		if ( pkg.renderers != null )
		{
			if ( pkg.exemption == null || ( pkg.exemption != null && pkg.exemption.ExemptRenderers == false ) )
			{
				for ( int i=0; i<pkg.renderers.Length; i++ )
				{
					pkg.renderers[i].enabled = enable;
				}
			}
		}
	}
	
	/// <summary>
	/// Rebuilds all three target lists from the Transforms found in the scene. Each Transform lands
	/// in at most one list, with characters first, then whole objects, then rigidbodies.
	/// </summary>
	private void FindGameObjectsOfInterest()
	{
		// FindObjectsOfType skips inactive objects, so previous targets are reactivated first;
		// otherwise they would vanish from the new lists.
		for ( int i=0; i<aObjs.Length; i++ )
		{
			if ( aObjs[i] != null )
			{
				aObjs[i].gameObject.SetActive(true); // Make sure that the necessary components are active
			}
		}
		
		int nTriggerLayer = LayerMask.NameToLayer( "Triggers" );
		int nEnemyLayer = LayerMask.NameToLayer( "Enemies" );
		
		GameObject goPlayer = PlayerManager.GetPlayer( ActorType.Girl );
		GameObject goCompanion = PlayerManager.GetPlayer( ActorType.Companion );
		
		Transform[] t = FindObjectsOfType( typeof(Transform) ) as Transform[];
		
		List<Transform> lObjs = new List<Transform>();
		List<float> lObjSize = new List<float>();
		List<Rigidbody> lComponents = new List<Rigidbody>();
		List<float> lComponentsSize = new List<float>();
		List<CharacterOptimizePackage> lCharacters = new List<CharacterOptimizePackage>();
		List<float> lCharactersSize = new List<float>();
		
		for ( int i=0; i<t.Length; i++ )
		{
			Transform trans = t[i];
			
			bool bObject = false; // Disable the entire object, and children
			Rigidbody rigid = null; // Disable the kinematic rigidbody (rigidbody on self, not in children)
			bool bCharacter = false; // Disable individual character components
			
			// Sledgehammer mode matches more kinds of object, looking components up by name
			// string, and classifies no characters; the default mode adds character detection
			// instead.
			if ( m_optimizeSledgehammer.Integer > 0 )
			{
				if ( trans.gameObject.layer == nEnemyLayer && trans.GetComponent("UniqueObject") ) // Work around for a missing layer checkbox
				{
					bObject = true;
				}
				if ( trans.gameObject.layer == nTriggerLayer )
				{
					bObject = true;
				}
				if ( trans.GetComponent("WaveMaterial") )
				{
					bObject = true;
				}
				if ( trans.GetComponent("SpiritPlatform") )
				{
					bObject = true;
				}
				if ( trans.GetComponent("SpiritObject") ) // Work around for a missing layer checkbox
				{
					bObject = true;
				}
				if ( trans.GetComponent("SkyPeopleAI") )
				{
					bObject = true;
				}
				if ( trans.GetComponent("ParticleSystem") )
				{
					bObject = true;
				}
				if ( trans.name == "Ukpik" )
				{
					bObject = true;
				}
				
				if ( trans.GetComponent("UltimateRopeLink") )
				{
					rigid = trans.GetComponent<Rigidbody>();
				}
				
				// game-specific stuff
				if ( trans.name == "SnowLight01" || trans.name == "SnowLight" )
				{
					bObject = false;	// These should always be enabled
				}
				if ( trans.name == "PolarBear" || trans.name == "T_TurnOffBlocker" )
				{
					bObject = false;	// These should always be enabled
				}
				
				if ( trans.GetComponent<CauseAndEffectSystem>() )
				{
					bObject = false;	// These should always be enabled (otherwise Quick Fix regions are ignored)
				}
				
				if ( trans.GetComponent<QuickFix>() )
				{
					bObject = false;	// These should always be enabled (otherwise Quick Fix regions are ignored)
				}
				
				// In both modes the checks that clear bObject run after those that set it, so
				// these exemptions win; they leave rigid and bCharacter untouched.
				if ( trans.GetComponent<OptimizeExemption>() )
				{
					bObject = false;
				}
				
				if ( trans.GetComponent<DamageTrigger>() )
				{
					bObject = false;
				}
				
				if ( trans.GetComponent<SwimTrigger>() )
				{
					bObject = false;
				}
				
				if ( trans.GetComponent<CheckpointTrigger>() )
				{
					bObject = false;
				}
			}
			else
			{
				if ( trans.gameObject.layer == nTriggerLayer )
				{
					bObject = true;
				}
				if ( trans.GetComponent<WaveMaterial>() )
				{
					bObject = true;
				}
				if ( trans.GetComponent<ParticleSystem>() )
				{
					bObject = true;
				}
				
				if ( trans.GetComponent<UltimateRopeLink>() )
				{
					rigid = trans.GetComponent<Rigidbody>();
				}

				CharacterAnimBase characterAnim = trans.GetComponent<CharacterAnimBase>();
				FloatingThreatAnimController floatingThreatAnim = trans.GetComponent<FloatingThreatAnimController>();
				if ( characterAnim != null || floatingThreatAnim != null )
				{
					// The player and, when present, the companion are never treated as characters.
					if ( trans != goPlayer.transform && ( goCompanion == null || trans != goCompanion.transform ) )
					{
						bCharacter = true;
					}
				}
				
				// game-specific stuff
				if ( trans.name == "SnowLight01" || trans.name == "SnowLight" )
				{
					bObject = false;	// These should always be enabled
				}
				if ( trans.name == "PolarBear" || trans.name == "T_TurnOffBlocker" )
				{
					bObject = false;	// These should always be enabled
				}
				
				if ( trans.GetComponent<CauseAndEffectSystem>() )
				{
					bObject = false;	// These should always be enabled (otherwise Quick Fix regions are ignored)
				}
				
				if ( trans.GetComponent<QuickFix>() )
				{
					bObject = false;	// These should always be enabled (otherwise Quick Fix regions are ignored)
				}
				
				if ( trans.GetComponent<OptimizeExemption>() )
				{
					bObject = false;
				}
				
				if ( trans.GetComponent<DamageTrigger>() )
				{
					bObject = false;
				}
				
				if ( trans.GetComponent<SwimTrigger>() )
				{
					bObject = false;
				}
				
				if ( trans.GetComponent<CheckpointTrigger>() )
				{
					bObject = false;
				}
			}
			
			if ( bObject == true || rigid != null || bCharacter == true )
			{
				Bounds bounds = CalcTotalBounds( trans );
				
				float fMaxSize = 0;
				// With no renderer the bounds stay empty and the radius stays 0. Otherwise the
				// radius is the farther of bounds.min and bounds.max from the pivot. For example,
				// a pivot at the origin with min (-1,0,0) and max (3,2,0) gives max(1, 3.61) =
				// 3.61.
				if ( bounds.extents.magnitude > 0.1f )
				{
					fMaxSize = Mathf.Max( (bounds.min-trans.position).magnitude, (bounds.max-trans.position).magnitude );
				}
				
				if ( bLogActivations == true )
				{
					Logging.Log( "GameObjectDisabler:  Found: " + trans.name+"  size: "+fMaxSize+"  pos: "+trans.position+"  bounds: "+bounds );
				}
				
				if ( bCharacter == true )
				{
					CharacterOptimizePackage package = new CharacterOptimizePackage();
					package.obj = trans;
					package.actorCtrl = trans.GetComponent<ActorController>();
					package.animator = trans.GetComponent<Animator>();
					package.animCtrl = trans.GetComponent<BasicAnimation>();
					package.ai = trans.GetComponent<BaseAI>();
					package.audio = trans.GetComponent<AudioController>();
					package.effects = trans.GetComponent<MIVIRO.AnimationEffectsController>();
					package.pathCtrl = trans.GetComponent<PathController>();
					package.renderers = trans.GetComponentsInChildren<Renderer>();
					package.skyAI = trans.GetComponent<SkyPeopleAI>();
					package.exemption = trans.GetComponent<OptimizeComponentExemption>();
					
					lCharacters.Add( package );
					lCharactersSize.Add( fMaxSize );
				}
				else if ( bObject == true )
				{
					lObjs.Add( trans );
					lObjSize.Add( fMaxSize );
				}
				else if ( rigid != null )
				{
					lComponents.Add( rigid );
					lComponentsSize.Add( fMaxSize );
				}
			}
		}
		
		// All six arrays are replaced together so that each target stays paired with its radius.
		aObjs = lObjs.ToArray();
		aObjSize = lObjSize.ToArray();
		aComponents = lComponents.ToArray();
		aComponentsSize = lComponentsSize.ToArray();
		aCharacters = lCharacters.ToArray();
		aCharactersSize = lCharactersSize.ToArray();
		
		nStartUpdateAt = 0;
	}
	
	/// <summary>
	/// Starts from the object's own renderer bounds, or else from a child renderer's bounds, then
	/// grows to cover every descendant renderer. Starting from real bounds keeps the default box at
	/// the origin out of the total. With no renderer at all, default Bounds with zero extents are
	/// returned.
	/// </summary>
	private Bounds CalcTotalBounds( Transform go )
	{
		Bounds tb = new Bounds();
		if ( go.renderer != null )
		{
			tb = go.renderer.bounds;
		}
		else if ( go.GetComponentInChildren<Renderer>() != null )
		{
			tb = go.GetComponentInChildren<Renderer>().bounds;
		}
		else
		{
			return tb;
		}

		AddChildrenToBounds( ref tb, go );
		
		return tb;
	}
	
	private void AddChildrenToBounds( ref Bounds totalBounds, Transform child )
	{
		// Walks every descendant depth-first. Renderers with zero-size bounds are skipped so that
		// their position does not stretch the box.
		foreach ( Transform t in child )
		{
			if ( t.renderer != null )
			{
				Bounds tb = t.renderer.bounds;
				Vector3 extents = tb.extents;
				if ( extents.sqrMagnitude > 0.0f )
				{
					totalBounds.Encapsulate( t.renderer.bounds.min );
					totalBounds.Encapsulate( t.renderer.bounds.max );
				}
			}
			AddChildrenToBounds( ref totalBounds, t );
		}
	}
}
