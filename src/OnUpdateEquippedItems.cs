/*
 * Sends the full lists of equipped ball item ids and club ids to the server in one TCP request.
 */
using UnityEngine;
using System.Collections.Generic;
using golf;

public class OnUpdateEquippedItems : BaseCallbackHandler
{
    public OnUpdateEquippedItems() {}

    public static void Send(List<int> equippedBallItems, List<int> equippedClubs)
    {
        customization_info customizationInfo = new customization_info();
        // Ids are appended in the given order, duplicates included.
        customizationInfo.ball_items.AddRange(equippedBallItems);
        customizationInfo.clubs.AddRange(equippedClubs);

        req request = new req();
        request.type = req.type_enum.UPDATE_EQUIPPED_ITEMS;
        request.update_equipped_items_data = customizationInfo;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, request);
    }
}
