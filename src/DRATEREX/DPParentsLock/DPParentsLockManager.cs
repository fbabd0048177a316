using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DRATEREX.DPParentsLock
{
    /// <summary>
    /// The parental gate: a multiplication question with three answers to pick from and a cancel
    /// button. Only the right answer passes; a wrong answer or cancel refuses. A Show while the
    /// gate is open waits for the same question, so one answer settles every waiting caller.
    /// </summary>
    public class DPParentsLockManager : MonoBehaviour
    {
        private const int ChoiceCount = 3;

        private static DPParentsLockManager _current;

        private readonly List<Action<bool>> _callbacks = new List<Action<bool>>();
        private int _answer;

        public static bool IsShowing
        {
            get { return _current != null; }
        }

        /// <summary>
        /// Shows the gate; the callback gets true only when the question is answered right. In
        /// portrait the answers stand in a column, else in a row; dimBackground darkens the screen
        /// behind the gate.
        /// </summary>
        public static void Show(Action<bool> callback, bool isPortrait, bool dimBackground)
        {
            if (_current == null)
            {
                GameObject gate = new GameObject("DPParentsLock", typeof(RectTransform));
                DontDestroyOnLoad(gate);
                _current = gate.AddComponent<DPParentsLockManager>();
                _current.Build(isPortrait, dimBackground);
            }
            _current._callbacks.Add(callback);
        }

        private void Build(bool isPortrait, bool dimBackground)
        {
            if (dimBackground)
            {
                Image dim = CreateChild<Image>("Dim", Vector2.zero);
                dim.color = new Color(0f, 0f, 0f, 0.5f);
                dim.rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
            }
            int a = UnityEngine.Random.Range(2, 10);
            int b = UnityEngine.Random.Range(2, 10);
            _answer = a * b;
            CreateChild<Text>("Question", new Vector2(0f, 150f)).text = a + " x " + b + " = ?";

            List<int> choices = new List<int> { _answer };
            while (choices.Count < ChoiceCount)
            {
                int wrong = _answer + UnityEngine.Random.Range(-9, 10);
                if (wrong > 0 && !choices.Contains(wrong))
                {
                    choices.Insert(UnityEngine.Random.Range(0, choices.Count + 1), wrong);
                }
            }
            for (int i = 0; i < ChoiceCount; i++)
            {
                int choice = choices[i];
                float offset = (i - 1) * 200f;
                CreateButton("Choice" + i, choice.ToString(), isPortrait ? new Vector2(0f, -offset) : new Vector2(offset, 0f))
                    .onClick.AddListener(() => Answer(choice));
            }
            CreateButton("Cancel", "X", new Vector2(300f, 250f)).onClick.AddListener(Cancel);
        }

        private T CreateChild<T>(string childName, Vector2 position) where T : Component
        {
            GameObject child = new GameObject(childName, typeof(RectTransform));
            child.transform.SetParent(transform, false);
            ((RectTransform)child.transform).anchoredPosition = position;
            return child.AddComponent<T>();
        }

        private Button CreateButton(string buttonName, string label, Vector2 position)
        {
            Button button = CreateChild<Button>(buttonName, position);
            button.gameObject.AddComponent<Image>();
            GameObject text = new GameObject("Label", typeof(RectTransform));
            text.transform.SetParent(button.transform, false);
            text.AddComponent<Text>().text = label;
            return button;
        }

        public void Answer(int answer)
        {
            Close(answer == _answer);
        }

        public void Cancel()
        {
            Close(false);
        }

        private void Close(bool passed)
        {
            if (_current != this)
            {
                return;
            }
            _current = null;
            Destroy(gameObject);
            foreach (Action<bool> callback in _callbacks.ToArray())
            {
                callback(passed);
            }
            _callbacks.Clear();
        }

        private void OnDestroy()
        {
            if (_current == this)
            {
                _current = null;
            }
        }
    }
}
