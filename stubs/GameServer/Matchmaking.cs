// Stand-in for the game's server: battle search, training start, duel invites (menu-scene match ops).
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public sealed partial class ServerState
	{
		/// <summary>Match ops that need no room yet; false when the op is unknown.</summary>
		private bool MatchOp(ClientSession s, string op, JsonObject m)
		{
			switch (op)
			{
				case "playRequest":
					bool training = B(m, "training");
					// A pre-battle left without a cancel (e.g. training exited from the menu) gives way to the new search.
					if (s.Room != null && !s.Room.InBattleScene) s.Room.Left(s);
					if (s.Room != null || s.Searching || (!training && SearchClosed))
					{
						s.Send(Msg(op, 400).With("training", training));
						return true;
					}
					s.Send(Msg(op).With("training", training));
					if (training)
					{
						new Room(this, s, null, true, false, I(m, "level"));
						return true;
					}
					var other = Sessions.FirstOrDefault(o => o != s && o.Searching && o.Account != null);
					if (other == null) s.Searching = true;
					else
					{
						other.Searching = false;
						new Room(this, other, s, false, false, 0);
					}
					return true;
				case "cancelPlayRequest":
					s.Searching = false;
					s.Send(Msg(op));
					return true;
				case "battle_with_login":
					string name = S(m, "login") ?? string.Empty;
					var target = SessionOf(name);
					int status = string.Equals(name, s.Account.Login, StringComparison.OrdinalIgnoreCase) ? 474
						: target == null ? 476
						: target.Room != null || target.InviteFrom != null || s.Room != null ? 475 : 200;
					if (status != 200)
					{
						s.Send(Msg(op, status));
						return true;
					}
					target.InviteFrom = s;
					target.InviteUntil = DateTime.UtcNow.AddMilliseconds(InviteWaitMs);
					s.Send(Msg(op).With("wait", InviteWaitMs.ToString()));
					target.Send(Msg("battle_with_login_request").With("login", s.Account.Login).With("wait", InviteWaitMs.ToString()));
					return true;
				case "battle_with_login_response":
					var inviter = s.InviteFrom;
					s.InviteFrom = null;
					if (inviter == null || !Sessions.Contains(inviter)) { s.Send(Msg(op, 400)); return true; }
					if (!B(m, "agree"))
					{
						inviter.Send(Msg(op).With("agree", false));
						return true;
					}
					if (inviter.Room != null || s.Room != null) { s.Send(Msg(op, 400)); return true; }
					inviter.Searching = s.Searching = false;
					inviter.Send(Msg(op).With("agree", true));
					new Room(this, inviter, s, false, true, 0);
					return true;
				case "ready":
				case "cancel_battle":
				case "selected_heroes":
					// A late message for a room that is gone.
					s.Send(Msg(op, 400));
					return true;
			}
			return false;
		}
	}
}
