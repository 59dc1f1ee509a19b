// Stands in for the game server (TCP side): the messages of the jobs past the boot, read and written with the
// client's own message classes (game.messages.*, their FromBinary and ToBinary), which define the protocol. A job's
// file registers what it answers (the client never packs what it sends) with On<T>(handler) in its [ModuleInitializer]; the handler reads the request's
// fields and the player's state (Player) and sends its replies with Send.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using engine.network;
using ByteArray = flash.utils.ByteArray;

namespace Server.Game
{
	internal sealed partial class GameSession
	{
		private static readonly Dictionary<int, Func<GameSession, byte[], string>> s_handlers = new Dictionary<int, Func<GameSession, byte[], string>>();

		/// <summary>What a job's file sends once the player's hero has entered a map (its balances, its bag ...).</summary>
		public static event Action<GameSession> HeroEntered;

		/// <summary>Answers the client's message T with handler (after any handler registered before), which returns what the log shows of it.</summary>
		public static void On<T>(Func<GameSession, T, string> handler) where T : RxNetMessageBase, new()
		{
			var probe = new T();
			if (!probe.IsFixedSize())
				Wire.FixedSizes.Remove(probe.GetId());
			Func<GameSession, byte[], string> previous;
			s_handlers.TryGetValue(probe.GetId(), out previous);
			s_handlers[probe.GetId()] = (session, payload) =>
			{
				var message = new T();
				var data = new ByteArray();
				data.setRawArray(payload);
				message.FromBinary(data, double.NaN);
				// Several jobs answer one message (a touch moves the hero, attacks, passes the pet hub's entrance): each in turn.
				string read = previous == null ? "" : previous(session, payload), more = handler(session, message);
				return read == "" || more == "" ? read + more : read + "; " + more;
			};
		}

		/// <summary>Sends one of the client's message classes, packed as the client unpacks it.</summary>
		public void Send(RxNetMessageBase message, string fields)
		{
			// Dates go as seconds from now: the client reads them against the time the message arrives.
			var data = new ByteArray();
			message.ToBinary(data, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
			byte[] payload = data.getRawArray();
			if (message.IsCompressed() && !message.IsFixedSize())
			{
				var packed = new MemoryStream();
				using (var zlib = new ZLibStream(packed, CompressionLevel.Fastest))
					zlib.Write(payload, 0, payload.Length);
				payload = packed.ToArray();
			}
			Send(message.GetId(), payload, fields);
		}
	}
}
