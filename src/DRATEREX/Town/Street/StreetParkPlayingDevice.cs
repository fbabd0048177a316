/*
 * Makes animals placed on this device show a happy face at random intervals. Each animal in
 * animalList has its countdown at the same index in countdownList, and both lists are added to and
 * removed from together so the indices stay aligned. Each frame, a countdown above zero is
 * reduced, while one at zero or below shows a happy face and sets a new countdown.
 */
using System.Collections.Generic;
using UnityEngine;
using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
    public class StreetParkPlayingDevice : SaveableObjectStatic
    {
        List<Animal> animalList=new List<Animal>();
        List<float> countdownList=new List<float>();

        protected override void OnItemInPositionInOwnedArea(ActionAreaAttach area, ItemDraggable item)
        {
            base.OnItemInPositionInOwnedArea(area, item);
            if(item.Size== ItemDraggableSize.Animal)
            {
                // An animal reported in position again is not added a second time. Its countdown
                // starts at 0, so the next Update shows a happy face straight away.
                if (animalList.Contains(item as Animal) == false)
                {
                    animalList.Add(item as Animal);
                    countdownList.Add(0);
                }
            }
        }
        protected override void OnItemDetachedFromOwnedArea(ActionAreaAttach area, ItemDraggable item)
        {
            base.OnItemDetachedFromOwnedArea(area, item);
            if (item.Size == ItemDraggableSize.Animal)
            {
                Animal animal = item as Animal;
                if(animal!=null)
                {
                    if(animalList.Contains(animal))
                    {

                        // Removing the same index from both lists keeps every other animal paired
                        // with its own countdown.
                        int index=animalList.IndexOf(animal);
                        animalList.RemoveAt(index);
                        countdownList.RemoveAt(index);
                    }
                }
            }
        }

        void ShowHappy(int index)
        {
            float time = Random.Range(1f, 2f);
            animalList[index].AnimalVisual.SetFace(AnimalFaceType.Happy, time);
            // Countdown is the face time plus a pause of 3 to 6 s. A 1.5 s face with a 4 s pause
            // gives 5.5 s, so the next face comes 4 s after this one ends.
            countdownList[index] = Random.Range(3f,6f)+time;
        }

        private void Update()
        {
            for (int i = 0; i < countdownList.Count; i++)
            {
                if(countdownList[i]>0)
                {
                    countdownList[i] -= Time.deltaTime;
                }
                else
                {
                    ShowHappy(i);
                }
            }
        }


    }

}
