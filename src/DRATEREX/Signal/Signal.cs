/*
 * Event dispatchers for zero to three arguments. Each keeps a list of lasting listeners and a list
 * of listeners that fire on the next dispatch only. The non-generic Signal also holds the static
 * add and remove helpers that every generic variant calls, so all four follow the same
 * no-duplicate and create-on-first-use rules. Dispatch calls the lasting listeners first, then the
 * one-shot ones, and then drops the one-shot list.
 */
using System;
using System.Collections.Generic;

namespace DRATEREX.Signal
{
	//No param Signal, Listener list params: void Complete() {}
	public class Signal
	{
		/// <summary>
		/// Both lists stay null until the first listener of their kind is added, so every reader
		/// checks for null first.
		/// </summary>
		List<Action> list;
		List<Action> listOnce;

		public Signal() {}

		/// <summary>FOR CLASSES SIMILAR TO SIGNAL</summary>
		/// <remarks>CAUTION: THIS SHOULD ONLY BE USED IN SIGNAL CLASSES TO REDUCE DUPLICATE CODE. THATS WHY INTERNAL TO ME</remarks>
		/// <param name="listI">List I.</param>
		/// <param name="item">Item.</param>
		internal static void AddAction<I>(ref List<I> listI, I item) {
			// The list is taken by ref so that a list created here on first use is written back
			// into the caller's field. Duplicates are found with Equals, which for delegates
			// matches the same method on the same target, so adding one callback twice keeps a
			// single entry.
			if(listI == null) {
				listI = new List<I>();
			}

			for(int i=0; i < listI.Count; i++) {
				if(listI[i].Equals(item)) {
					return;
				}
			}
			listI.Add(item);
		}

		/// <summary>
		/// Only the first match is removed; since AddAction admits no duplicates, that is the only
		/// match. A null list or an unknown callback leaves everything as it was.
		/// </summary>
		internal static void RemoveAction<I>(List<I> listI, I item) {
			if(listI != null) {
				for(int i=0; i < listI.Count; i++) {
					if(listI[i].Equals(item)) {
						listI.RemoveAt(i);
						return;
					}
				}
			}
		}
	public void AddOnce(Action callback)
		{
			AddAction(ref listOnce, callback);
		}

		public void RemoveOnce(Action callback)
		{
			RemoveAction(listOnce, callback);
		}

		public void AddListener(Action callback)
		{
			AddAction(ref list, callback);
		}

		public void RemoveListener(Action callback)
		{
			RemoveAction(list, callback);
		}

		/// <summary>
		/// Listeners are called in the order they were added, with lasting listeners before
		/// one-shot listeners.
		/// </summary>
		public void Dispatch()
		{
			if(list != null) {
				for(int i=0; i < list.Count; i++) {
					list[i]();
				}
			}

			if(listOnce != null) {
				for(int i=0; i < listOnce.Count; i++) {
					listOnce[i]();
				}
			}
			// Setting the list to null, rather than clearing it, means later dispatches skip these
			// callbacks until they are added again. The next AddOnce call creates a fresh list.
			listOnce = null;
		}
	}

	//1 param with type specified at object instantiation and 1 param sent on dispatch
	public class Signal<T>
	{
		List<Action<T>> list;
		List<Action<T>> listOnce;


		public Signal() {}

		public void AddOnce(Action<T> callback)
		{
			Signal.AddAction(ref listOnce, callback);
		}

		public void RemoveOnce(Action<T> callback)
		{
			Signal.RemoveAction(listOnce, callback);
		}

		public void AddListener(Action<T> callback)
		{
			Signal.AddAction(ref list, callback);
		}

		public void RemoveListener(Action<T> callback)
		{
			Signal.RemoveAction(list, callback);
		}

		/// <summary>
		/// Same order as the non-generic Dispatch: lasting listeners receive t first, then one-shot
		/// listeners, and the one-shot list is dropped afterwards.
		/// </summary>
		public void Dispatch(T t)
		{
			if(list != null) {
				for(int i=0; i < list.Count; i++) {
					list[i](t);
				}
			}

			if(listOnce != null) {
				for(int i=0; i < listOnce.Count; i++) {
					listOnce[i](t);
				}
			}
			listOnce = null;
		}
	}
	
	//2 param with types specified at object instantiation and 2 params sent on dispatch
	public class Signal<T, U>
	{
		List<Action<T, U>> list;
		List<Action<T, U>> listOnce;

		public Signal() {}

		public void AddOnce(Action<T, U> callback)
		{
			Signal.AddAction(ref listOnce, callback);
		}

		public void RemoveOnce(Action<T, U> callback)
		{
			Signal.RemoveAction(listOnce, callback);
		}

		public void AddListener(Action<T, U> callback)
		{
			Signal.AddAction(ref list, callback);
		}

		public void RemoveListener(Action<T, U> callback)
		{
			Signal.RemoveAction(list, callback);
		}

		public void Dispatch(T t, U u)
		{
			if(list != null) {
				for(int i=0; i < list.Count; i++) {
					list[i](t,u);
				}
			}

			if(listOnce != null) {
				for(int i=0; i < listOnce.Count; i++) {
					listOnce[i](t,u);
				}
			}
			listOnce = null;
		}
	}
	
	//3 param with types specified at object instantiation and 3 params sent on dispatch
	public class Signal<T, U, V>
	{
		List<Action<T, U, V>> list;
		List<Action<T, U, V>> listOnce;

		public Signal() {}

		public void AddOnce(Action<T, U, V> callback)
		{
			Signal.AddAction(ref listOnce, callback);
		}

		public void RemoveOnce(Action<T, U, V> callback)
		{
			Signal.RemoveAction(listOnce, callback);
		}

		public void AddListener(Action<T, U, V> callback)
		{
			Signal.AddAction(ref list, callback);
		}

		public void RemoveListener(Action<T, U, V> callback)
		{
			Signal.RemoveAction(list, callback);
		}

		public void Dispatch(T t, U u, V v)
		{
			if(list != null) {
				for(int i=0; i < list.Count; i++) {
					list[i](t, u, v);
				}
			}

			if(listOnce != null) {
				for(int i=0; i < listOnce.Count; i++) {
					listOnce[i](t, u, v);
				}
			}
			listOnce = null;
		}
	}
}
