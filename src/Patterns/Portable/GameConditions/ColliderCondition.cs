/*
 * A trigger component that keeps references to its own colliders and rigidbody, lets listeners
 * subscribe to two events, and switches collision detection on or off for all of them at once.
 * Reset fills these references, so SetActive only affects what that call or the Inspector stored.
 */
namespace Patterns.Portable.GameConditions
{
	using System;
	using System.Linq;
	using UnityEngine;

	[RequireComponent(typeof(Collider))]
	public class ColliderCondition : MonoBehaviour, IGameCondition
	{
		public Rigidbody AttachedRigidbody;
		public Collider[] AttachedColliders;

		[Header("Filters")]
		public LayerMask CollisionLayer = 1;

		public string Tag = string.Empty;

		public Collider AttachedCollider
		{
			// Returns null when no colliders are stored.
			get { return AttachedColliders.FirstOrDefault(); }
		}

		[ContextMenu("Initialize")]
		protected virtual void Reset()
		{
			AttachedColliders = GetComponents<Collider>();
			AttachedRigidbody = GetComponent<Rigidbody>();
		}

		public event Action<object> OnCall;

		public event Action<Transform> OnHitTransform;

		protected bool IsAnyEventActive
		{
			get { return OnCall != null || OnHitTransform != null; }
		}

		public void ClearEvents()
		{
			OnCall = null;
			OnHitTransform = null;
		}

		protected virtual void OnCallWrap(object obj)
		{
			if (OnCall != null)
			{
				OnCall(obj);
			}
		}

		protected virtual void OnCallTransformWrap(Transform tr)
		{
			if (OnHitTransform != null)
			{
				OnHitTransform(tr);
			}
		}

		public void SetActive(bool state)
		{
			if (AttachedRigidbody)
			{
				AttachedRigidbody.detectCollisions = state;
			}

			foreach (var col in AttachedColliders)
			{
				// Null entries are skipped rather than stopping the loop.
				if (col == null)
				{
					continue;
				}

				col.enabled = state;
			}
		}

		[ContextMenu("Enable")]
		void Enable()
		{
			SetActive(true);
		}

		[ContextMenu("Disable")]
		void Disable()
		{
			SetActive(false);
		}
	}
}
