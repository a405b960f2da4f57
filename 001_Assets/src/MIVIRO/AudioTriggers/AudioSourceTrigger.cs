/*
 * Plays or stops an audio item when an AudioListener enters or leaves this object's trigger
 * collider. It reacts only when the base class's Listener property changes between null and set.
 * The current AudioObject is kept in one field and released before each new play, on stop and on
 * destroy. For a LoopSequence item, Start switches to manual looping: each play turns off the
 * item's own loop, and the completion callback replays it after a randomized delay until its count
 * runs out. In Fill mode, LateUpdate keeps the sound inside the collider near the listener.
 */
using System;
using UnityEngine;

namespace MIVIRO {
	/// <summary>
	/// Handles emitter side audio triggers.
	/// Should live on a GameObject with a BoxCollider component - that's what the trigger event uses.
	/// </summary>
	public class AudioSourceTrigger : AudioTriggerBase {
		public enum ActionType {
			None = 0,
			PlaySound = 1,
			StopSound = 2,
			PlayMusic = 3,
			StopMusic = 4
		}

		#region Attributes

		[SerializeField]
		private string m_audioItemId = String.Empty;
		[SerializeField]
		private ActionType m_actionOnEnter = ActionType.None;
		[SerializeField]
		private ActionType m_actionOnLeave = ActionType.None;
		[SerializeField]
		private AabbFillType m_aabbFill = AabbFillType.None;

		/// <summary>
		/// The only sound this trigger tracks; a new play releases any earlier one, so at most one
		/// is live here.
		/// </summary>
		private AudioObject m_audioObject;

		#region LoopSequence emul...
		/// <summary>
		/// Set only in Start, so PlaySound hooks the completion callback only for items that were
		/// LoopSequence at that point.
		/// </summary>
		private bool m_loopSequence;
		private float m_loopSequenceDelayBetweenAudioSubitems;
		private float m_loopSequenceDelayBetweenAudioSubitemsPrecision;
		private int m_loopSequencePicksRemaining;
		#endregion

		#endregion

		#region MonoBehaviour

		protected override void OnDestroy()
		{
			base.OnDestroy();
			ReleaseAudioObject();
		}

		private void Start()
		{
			/*
				http://forum.unity3d.com/threads/139989/#post-2191665
			*/
			MagicallyCorrectLoopSequenceAttenuation();
		}

		private void LateUpdate()
		{
			if (m_aabbFill == AabbFillType.Fill && m_audioObject != null && Listener != null && m_audioObject.primaryAudioSource != null) {
				// Shrinks the collider bounds by the source's max distance on each side,
				// collapsing any axis to its midpoint if it turns negative. Example: x from 0 to
				// 50 with max distance 10 gives 10 to 40, and a listener at x=45 puts the sound at
				// x=40.
				var adjustedBounds = AdjustBounds(Collider.bounds, -Vector3.one*m_audioObject.primaryAudioSource.maxDistance);
				m_audioObject.gameObject.transform.position = ClosestPointOnAabb(Listener.gameObject.transform.position, adjustedBounds);
			}
		}

		private void OnDrawGizmosSelected()
		{
			if (m_aabbFill == AabbFillType.Fill && m_audioObject != null) {
				var otherCollider = gameObject.GetComponent<Collider>();
				if (otherCollider != null) {
					// Draws the same shrunk box LateUpdate uses.
					var adjustedBounds = AdjustBounds(otherCollider.bounds, -Vector3.one*m_audioObject.primaryAudioSource.maxDistance);

					Gizmos.color = Color.white;
					Gizmos.DrawWireCube(adjustedBounds.center, adjustedBounds.size);
				}
			}
		}
		#endregion

		#region AudioTriggerBase

		protected override void OnTriggerEnter(Collider other)
		{
			// The base class sets or clears Listener, so the old value is kept to detect the
			// change. A second listener entering while one is inside fires nothing.
			var oldListener = Listener;
			base.OnTriggerEnter(other);

			if (oldListener == null && Listener != null) {
				// Listener has entered this trigger, execute!
				ExecuteAudioAction(m_actionOnEnter);
			}
		}

		protected override void OnTriggerExit(Collider other)
		{
			var oldListener = Listener;
			base.OnTriggerExit(other);

			if (oldListener != null && Listener == null) {
				// Listener has left this trigger, execute!
				ExecuteAudioAction(m_actionOnLeave);
			}
		}
		#endregion

		#region Implementation

		private void ExecuteAudioAction(ActionType audioAction)
		{
			switch (audioAction) {
				case ActionType.None:
					break;

				case ActionType.PlaySound:
					ReleaseAudioObject();

					m_audioObject = AudioController.Play(m_audioItemId, gameObject.transform); // ownership belongs to AudioController

					// resubscribe to events on each play!
					if (m_loopSequence && m_audioObject != null && m_audioObject.audioItem != null) {
						m_audioObject.completelyPlayedDelegate += OnAudioObjectComplete;
						// Turns off the item's own looping so the completion callback runs after
						// each play and drives the sequence.
						m_audioObject.audioItem.Loop = AudioItem.LoopMode.DoNotLoop;
					}
					break;

				case ActionType.StopSound:
					ReleaseAudioObject();
					break;

				case ActionType.PlayMusic:
					ReleaseAudioObject();

					m_audioObject = AudioController.PlayMusic(m_audioItemId); // ownership belongs to AudioController
					break;

				case ActionType.StopMusic:
					if (m_audioObject != null) {
						// Only unhooks and forgets the object here; it is not destroyed the way
						// ReleaseAudioObject does it.
						AudioController.StopMusic(3f);

						m_audioObject.completelyPlayedDelegate -= OnAudioObjectComplete;
						m_audioObject = null;
					}
					break;

				default:
					throw new NotImplementedException(audioAction.ToString());
			}
		}

		private void ReleaseAudioObject()
		{
			if (m_audioObject != null) {
				// cleanup events!
				m_audioObject.completelyPlayedDelegate -= OnAudioObjectComplete;

				m_audioObject.DestroyAudioObject();
				m_audioObject = null;
			}
		}

		private void MagicallyCorrectLoopSequenceAttenuation()
		{
			var audioItem = AudioController.GetAudioItem(m_audioItemId);
			if (audioItem != null) {
				switch (audioItem.Loop) {
					case AudioItem.LoopMode.LoopSequence:
						m_loopSequence = true;

						// A negative overlap becomes a positive delay, for example -0.5 gives 0.5,
						// and a positive overlap gives 0.
						m_loopSequenceDelayBetweenAudioSubitems = Mathf.Max(0f, -audioItem.loopSequenceOverlap);
						m_loopSequenceDelayBetweenAudioSubitemsPrecision = audioItem.loopSequenceRandomDelay;
						// A count of zero or less becomes Int32.MaxValue, so picks are effectively
						// unlimited.
						m_loopSequencePicksRemaining = (audioItem.loopSequenceCount > 0) ? audioItem.loopSequenceCount : Int32.MaxValue;
						break;

					case AudioItem.LoopMode.PlaySequenceAndLoopLast:
					case AudioItem.LoopMode.IntroLoopOutroSequence:
						// These modes get only a warning, and every other mode leaves looping
						// untouched.
						Logging.LogWarningInEditor("AudioSourceTrigger.MagicallyCorrectLoopSequenceAttenuation - AudioItem["+m_audioItemId+"] is set to LoopMode["+audioItem.Loop+"] but that type is not supported! Attenuation will fail.");
						break;
				}
			}
		}
		#endregion

		#region MusicDelegate

		private void OnAudioObjectComplete(AudioObject audioObject)
		{
			// Destroys the finished object and removes the handler before any replay.
			ReleaseAudioObject();

			if (m_loopSequence && m_loopSequencePicksRemaining > 0) {
				// add a new sound
				--m_loopSequencePicksRemaining;
				// Random spread around the delay, for example 0.5 ± 0.2 gives a value from 0.3 to
				// 0.7, passed as the fourth argument of Play.
				var overlap = m_loopSequenceDelayBetweenAudioSubitems + UnityEngine.Random.Range(-m_loopSequenceDelayBetweenAudioSubitemsPrecision, m_loopSequenceDelayBetweenAudioSubitemsPrecision);
				m_audioObject = AudioController.Play(m_audioItemId, gameObject.transform, 1f, overlap, 0f); // ownership belongs to AudioController
				m_audioObject.completelyPlayedDelegate += OnAudioObjectComplete;
			}
		}
		#endregion
	}
}
