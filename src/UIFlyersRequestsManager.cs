using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the in-game flyers one after the other, each for its Duration, so banners asked for
/// together never overlap. Pending flyers are dropped once the match is over.
/// </summary>
public class UIFlyersRequestsManager : Manager<UIFlyersRequestsManager>
{
    private class FlyerRequest
    {
        public Func<UIFlyer> Show;
        public Action Hide;
    }

    private readonly Queue<FlyerRequest> requests = new Queue<FlyerRequest>();
    private Coroutine showing;

    public void RequestInGameFlyerShow<T>() where T : UIFlyer
    {
        requests.Enqueue(new FlyerRequest { Show = () => UIManager.Instance.Show<T>(), Hide = () => UIManager.Instance.Hide<T>() });
        if (showing == null)
        {
            showing = StartCoroutine(ShowRequests());
        }
    }

    private IEnumerator ShowRequests()
    {
        while (requests.Count > 0)
        {
            FlyerRequest request = requests.Dequeue();
            if (GameManager.Instance.IsOffgame)
            {
                continue;
            }

            UIFlyer flyer = request.Show();
            yield return new WaitForSeconds(flyer.Duration);
            request.Hide();
        }
        showing = null;
    }
}
