using System.Collections.Generic;
using UnityEngine;

using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
	// Controls car tires rotation synchronously with the car translate.
	public class StartSceneCarTireController : MonoBehaviour, IInitializeable
	{
		#region Fields

		[SerializeField]
		private List<Transform> tires;

		/// <summary>
		/// This is the world x recorded by Initialize; it is 0 until Initialize runs.
		/// </summary>
		private float initialPosition;

		/// <summary>
		/// This is used as degrees of rotation per world unit of horizontal travel.
		/// </summary>
		[SerializeField]
		private float tireRadius = 45f;

		#endregion

		#region Monobehaviour

		public void Initialize()
		{
			initialPosition = transform.position.x;
		}

		private void Update()
		{
			// The rotation is computed from the total offset rather than added up frame by frame,
			// so it always matches the position. Moving 2 units right gives a distance of -2,
			// which with a value of 45 gives -90°. While the component is disabled, Update does
			// not run and the tires keep their last angle.
			float distance = initialPosition - transform.position.x;
			
			foreach (Transform tire in tires)
			{
				tire.localRotation = Quaternion.Euler(new Vector3(0, 0, distance * tireRadius));
			}
		}

		#endregion
	}
}
