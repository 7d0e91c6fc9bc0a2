/*
 * Handles two server replies about rewarded video ads and sends the request that resets the
 * progressive reward. Send queues the reset request and then marks the progressive prize config as
 * resetting. The reset reply feeds the new reward data to that config and refreshes the free-coins
 * popup when it is showing. The video-ads reply records that the server answered, hides the
 * waiting popup, stores the new cooldown and prize data, and then either lets the open popup
 * present the reward or credits the currency directly. Both success paths report to the analytics
 * singletons when they exist.
 */
using UnityEngine;
using golf;

public class OnVideoAdsResponse : BaseCallbackHandler
{
    public OnVideoAdsResponse()
    {
        RegisterEvent(req.type_enum.VIDEO_ADS_RESET_PROGRESSIVE_RESPONSE, Receive);
        RegisterEvent(req.type_enum.VIDEO_ADS_RESPONSE, VideoAdsResponse);
    }

    void VideoAdsResponse(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        // The flag and the popup hide run before the result is checked, so they take effect for
        // failed replies as well as successful ones.
        GolfVideoAds.Instance.serverCallbackReceived = true;
        UIManager.Instance.Hide<UIWaitingPopup>();
        video_ads_response result = e.response.video_ads_response_data;
        if (result.result == video_ads_response.video_result_id.OK)
        {
            int deactivateSeconds = result.video_ads_data.video_progressive_reward_data.cooldown;
            GolfVideoAds.Instance.GetVideoAdsConfig().progressivePrizeConfig.ResetCooldownFromServer(deactivateSeconds);
            // The current Data is copied into PrevData before Data is overwritten; swapping these
            // two assignments would leave both holding the new reply's data.
            GolfVideoAds.Instance.GetVideoAdsConfig().progressivePrizeConfig.PrevData = GolfVideoAds.Instance.GetVideoAdsConfig().progressivePrizeConfig.Data;
            GolfVideoAds.Instance.GetVideoAdsConfig().progressivePrizeConfig.Data = result.video_ads_data.video_progressive_reward_data;

            if (UIManager.Instance.Get<UIFreeCoinsPopup>().isActiveAndEnabled)
            {
                UIManager.Instance.Get<UIFreeCoinsPopup>().ProgressiveRewardSuccess();
            }
            else
            {
                // With the popup closed, the reward is credited here from
                // ProgressiveVideoAdsPrevious: prize_index selects the entry in prize_list, and an
                // item that is neither hard nor soft currency is not credited at all.
                int prize_index = GolfVideoAds.Instance.ProgressiveVideoAdsPrevious.prize_index;
                if (ProductIdsMapper.ProductIsHardCurrency(GolfVideoAds.Instance.ProgressiveVideoAdsPrevious.prize_list[prize_index].items_id))
                {
                    PlayerData.Instance.CurrenciesData.AddHardCurrency(GolfVideoAds.Instance.ProgressiveVideoAdsPrevious.prize_list[prize_index].quantity);
                }
                else if (ProductIdsMapper.ProductIsSoftCurrency(GolfVideoAds.Instance.ProgressiveVideoAdsPrevious.prize_list[prize_index].items_id))
                {
                    PlayerData.Instance.CurrenciesData.AddSoftCurrency(GolfVideoAds.Instance.ProgressiveVideoAdsPrevious.prize_list[prize_index].quantity);
                }
            }
            //stat
            if (GolfAnalytics.Instance != null)
            {
                GolfAnalytics.Instance.OnVideoAdsWatched(result.placement.ToString(), "success");
            }
            if (GolfAdjust.Instance != null)
            {
                GolfAdjust.Instance.OnVideoAdsWatched();
            }
        }
        else {
            // On a failed result only an open popup is told; when it is closed, nothing beyond the
            // flag and popup hide above happens.
            if (UIManager.Instance.Get<UIFreeCoinsPopup>().isActiveAndEnabled)
            {
                UIManager.Instance.Get<UIFreeCoinsPopup>().ProgressiveRewardFail();
            }
        }

    }

    public static void Send(string placement)
    {
        video_ads_reset_progressive_request req_data = new video_ads_reset_progressive_request();
        // Only the exact string "progressiveReward" sets a placement; any other value leaves the
        // enum at its default, and a null placement throws on Equals.
        if (placement.Equals("progressiveReward"))
        {
            req_data.placement = video_ads_reset_progressive_request.placement_id.PROGRESSIVE_REWARD_VIDEO;
        }

        req req = new req();
        req.type = req.type_enum.VIDEO_ADS_RESET_PROGRESSIVE_REQUEST;
        req.video_ads_reset_progressive_request_data = req_data;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);

        // IsResetting is raised only after the request has been handed to the network manager.
        GolfVideoAds.Instance.GetVideoAdsConfig().progressivePrizeConfig.IsResetting = true;
    }

    void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        video_ads_reset_progressive_response result = e.response.video_ads_reset_progressive_response_data;
        // Reset replies for any other placement, or with a non-OK result, change nothing.
        if (result.placement == video_ads_reset_progressive_response.placement_id.PROGRESSIVE_REWARD_VIDEO &&
            result.result == video_ads_reset_progressive_response.video_result_id.OK)
        {
            GolfVideoAds.Instance.GetVideoAdsConfig().progressivePrizeConfig.OnDataFromSessionStateReceived(result.video_ads_data.video_progressive_reward_data);
            if (UIManager.Instance.Get<UIFreeCoinsPopup>().isActiveAndEnabled)
            {
                UIManager.Instance.Get<UIFreeCoinsPopup>().RefreshProgressiveRewards();
            }
            //stat
            if (GolfAnalytics.Instance != null)
            {
                GolfAnalytics.Instance.OnVideoAdsProgressiveAction();
            }
        }

    }

}
