/*
 * Builds the actor's ability list, ticks every ability each frame with this GameObject, and
 * answers usability queries by type.
 */
using System.Collections.Generic;

public class AbilityController : UnityEngine.MonoBehaviour {
	
	public List<Ability> abilities;
	
	// Use this for initialization
	void Start () {
		abilities = new List<Ability>();
		
		SpiritRevealAbility ab = new SpiritRevealAbility();
		abilities.Add(ab);
	}
	
	// Update is called once per frame
	void Update () {
		foreach (Ability ability in abilities)
		{
			ability.Update(gameObject);
		}
	}
	
	/// <summary>
	/// Only the first ability of the given type is checked; if there is none, the result is false.
	/// </summary>
	public bool CanUseAbility (Ability.AbilityType type)
	{
		foreach (Ability ability in abilities)
		{
			if (ability.GetAbilityType () == type)
			{
				return ability.CanUse();
			}
		}
		
		return false;
	}
}
