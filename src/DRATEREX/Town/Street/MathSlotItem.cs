/*
 * Holds a blackboard item type set in the Inspector and exposes it read-only.
 */
using UnityEngine;
using DRATEREX.Town.Core;
using ZenvoRix;
using DG.Tweening;

namespace DRATEREX.Town.Street
{
    public class MathSlotItem: MonoBehaviour
	{
		[SerializeField] private BlackboardItemTypeEnum pictureItemType;
		
		public BlackboardItemTypeEnum PictureItemType
		{
			get { return pictureItemType; }
		}
		
	}
}
