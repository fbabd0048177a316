/*
 * Toggles a light flag on each call and broadcasts the new state; the first call sends OpenStatus,
 * since the flag starts false.
 */
using UnityEngine;
using DRATEREX.Town.Core;
using ZenvoRix;


namespace DRATEREX.Town.Street
{
	public class PlantLight: MonoBehaviour
	{
		private bool bTurnOn;
		private SwitchStatusEnum lightStatus;

		public void SwitchLightState()
		{
			bTurnOn = !bTurnOn;
			lightStatus = bTurnOn ? SwitchStatusEnum.OpenStatus : SwitchStatusEnum.CloseStatus;
			EventManager.instance.SendEvent(EventDefineEnum.PlantLightState, lightStatus);
		}
	}
}
