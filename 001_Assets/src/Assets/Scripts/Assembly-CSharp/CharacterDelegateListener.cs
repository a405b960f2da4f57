/*
 * Base component with an empty virtual hook that subclasses override to wire up delegates for a
 * given actor type.
 */
using UnityEngine;

public class CharacterDelegateListener : MonoBehaviour {
	public virtual void SetupDelegates (ActorType type) {
	}
}
