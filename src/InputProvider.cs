/*
 * Reads pointer input once per frame and forwards it to every registered IInputReceiver as down,
 * pressed and up events. The work is done by a strategy object run in Update. There is one
 * strategy for the mouse and one for the first touch, and Awake picks the touch one. One instance
 * is kept in the static Instance, and receivers are called in the order they were added.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputProvider : MonoBehaviour
{
	#region strategyInput

	private interface IInputProviderStrategy : ICommand
	{
	}

	private class InputProviderStrategyMouse : IInputProviderStrategy, ICommand
	{
		private InputProvider owner;

		public InputProviderStrategyMouse(InputProvider owner)
		{
			this.owner = owner;
		}

		void ICommand.Execute()
		{
			if (Input.GetMouseButtonDown(0))
			{
				for (int i = 0; i < owner.receivers.Count; ++i)
				{
					owner.receivers[i].OnInputDown(Input.mousePosition);
				}
			}

			// GetMouseButton is also true on the frame the button goes down, so that frame sends
			// both down and pressed.
			if (Input.GetMouseButton(0))
			{
				for (int i = 0; i < owner.receivers.Count; ++i)
				{
					owner.receivers[i].OnInputPressed(Input.mousePosition);
				}
			}

			if (Input.GetMouseButtonUp(0))
			{
				for (int i = 0; i < owner.receivers.Count; ++i)
				{
					owner.receivers[i].OnInputUp(Input.mousePosition);
				}
			}
		}
	}

	private class InputProviderStrategyTouch : IInputProviderStrategy, ICommand
	{
		private InputProvider owner;

		public InputProviderStrategyTouch(InputProvider owner)
		{
			this.owner = owner;
		}

		void ICommand.Execute()
		{


			if (Input.touchCount > 0)
			{
				Touch touch = Input.touches[0];

				// Each touch phase sends one event: Began gives down, Ended gives up, Moved or
				// Stationary gives pressed, and Canceled gives none.
				if (touch.phase == TouchPhase.Began)
				{
					for (int i = 0; i < owner.receivers.Count; ++i)
					{
						owner.receivers[i].OnInputDown(touch.position);
					}
				}

				if (touch.phase == TouchPhase.Ended)
				{
					for (int i = 0; i < owner.receivers.Count; ++i)
					{
						owner.receivers[i].OnInputUp(touch.position);
					}
				}

				if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
				{
					for (int i = 0; i < owner.receivers.Count; ++i)
					{
						owner.receivers[i].OnInputPressed(touch.position);
					}
				}
			}

		}
	}

	#endregion

	private IInputProviderStrategy strategy;

    List<IInputReceiver> receivers = new List<IInputReceiver>();

    public static InputProvider Instance
    {
        get;
        private set;
    }

    void Awake()
    {
        // A second instance destroys its object and leaves Instance as it is.
        // Destroy only takes effect at the end of the frame.
        if (Instance != null)
        {
            Destroy(this.gameObject);
            return;
        }

        Instance = this;

		strategy = new InputProviderStrategyTouch(this);
    }

    void Update()
    {
		strategy.Execute();
	}

    public void AddReceiver(IInputReceiver receiver)
    {
        // A receiver added twice is kept once, so a receiver can register again without doubling
        // events.
        if (!receivers.Contains(receiver))
        {
            receivers.Add(receiver);
        }
    }

    public void RemoveReceiver(IInputReceiver receiver)
    {
        // Removing a receiver that is not there does nothing.
        receivers.Remove(receiver);
    }
}
