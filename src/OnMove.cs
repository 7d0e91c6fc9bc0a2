/*
 * Exchanges golfer movement over UDP. Send packs a one-byte payload type, the packet id, the match
 * id, the position and the velocity into a 33-byte packet. ReceiveUdp unpacks the same layout, and
 * AddPacket keeps only the newest packet for each match id in a static buffer. EvaluatePacket
 * applies a buffered packet to the matching remote golfer and then empties that slot, so each
 * packet moves a golfer at most once. ResetPacketCounter clears the buffer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Received by a player with information about the other golfer movement
/// </summary>
public class OnMove : BaseCallbackHandler {
    public class MoveData
    {
        public uint packetId;
        public uint matchId;
        public Vector3 position;
        public Vector3 velocity;
        public float rtt;
    }

    static Dictionary<uint, MoveData> udpBufferDictionary = new Dictionary<uint, MoveData>();

	public OnMove()
    {
    }
    
    public static void ResetPacketCounter()
    {
        udpBufferDictionary.Clear();
    }

    public static void Send(uint playerMatchId, Vector3 kPos, Vector3 kVelocity, int currentSentId)
    {
		byte[] payloadType = { (byte)73 };
		byte[] packetId = BitConverter.GetBytes(currentSentId);
		byte[] playerId = BitConverter.GetBytes(playerMatchId);

		byte[] px = BitConverter.GetBytes(kPos.x);
		byte[] py = BitConverter.GetBytes(kPos.y);
		byte[] pz = BitConverter.GetBytes(kPos.z);

		byte[] vx = BitConverter.GetBytes(kVelocity.x);
		byte[] vy = BitConverter.GetBytes(kVelocity.y);
		byte[] vz = BitConverter.GetBytes(kVelocity.z);
		
		var combinedBytes = payloadType.Concat(packetId).Concat(playerId).Concat(px).Concat(py).Concat(pz).Concat(vx).Concat(vy).Concat(vz);
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Udp, combinedBytes.ToArray());
    }

	public static void ReceiveUdp(byte[] byteArray)
	{
		MoveData data = new MoveData ();

		// Offset 1 skips the payload type byte. The fields are read in the order Send writes them,
		// 4 bytes each, in the machine byte order that BitConverter uses.
		int index = 1;
		data.packetId = BitConverter.ToUInt32(byteArray, index);
		index += 4;

		data.matchId = BitConverter.ToUInt32(byteArray, index);
		index += 4;

		Vector3 newPosition;
		newPosition.x = BitConverter.ToSingle(byteArray, index);
		index += 4;
		
		newPosition.y = BitConverter.ToSingle(byteArray, index);
		index += 4;
		
		newPosition.z = BitConverter.ToSingle(byteArray, index);
		index += 4;

		data.position = newPosition;

		Vector3 newVelocity;
		newVelocity.x = BitConverter.ToSingle(byteArray, index);
		index += 4;
		
		newVelocity.y = BitConverter.ToSingle(byteArray, index);
		index += 4;
		
		newVelocity.z = BitConverter.ToSingle(byteArray, index);
		index += 4;
		
		data.velocity = newVelocity;

		// The packet carries no RTT, so it is set to 0.
		data.rtt = 0;

		AddPacket (data);
	}

	public static void AddPacket (MoveData newPacket)
	{
		if(udpBufferDictionary.ContainsKey(newPacket.matchId) == false)
		{
			// A new entry starts as a default MoveData with packetId 0, so any first packet with
			// an id above 0 replaces it.
			udpBufferDictionary.Add(newPacket.matchId, new MoveData());
		}
		
		MoveData prevPacket = udpBufferDictionary[newPacket.matchId];
		// A null slot, emptied by EvaluatePacket, accepts any packet; otherwise only a higher
		// packetId wins, e.g. packet 5 arriving after packet 7 is dropped.
		if (prevPacket == null || newPacket.packetId > prevPacket.packetId) {
			udpBufferDictionary[newPacket.matchId] = newPacket;
		}
	}
	
	public static void EvaluatePacket (uint matchId, float currentTime)
	{
		MoveData packet = udpBufferDictionary.ContainsKey(matchId) ? udpBufferDictionary[matchId] : null;
		if (packet != null) {
			uint pId = packet.matchId;
			float rtt = packet.rtt;
		
			// A packet carrying the local client's own match id is ignored and left in the buffer.
			if (pId == GolfNetworkManager.Instance.ClientID) {
				return;
			}
		
			GolfPlayer tgolfPlayer = GameManager.Instance.GetPlayerById (pId);

			if (tgolfPlayer != null) {
				tgolfPlayer.Move(packet.velocity, packet.position, rtt);
				// The slot is emptied only when the golfer exists, so a packet for a player not
				// yet added stays buffered.
				udpBufferDictionary[matchId] = null;
			}
		}
	}
}
