/*
 * A concrete TriggerBase subclass that adds no behavior of its own.
 */
using UnityEngine;

public class StandardTrigger : TriggerBase
{
	public StandardTrigger(): base()
	{
	}
}
