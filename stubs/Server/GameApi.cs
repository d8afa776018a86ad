// Game endpoints of the stand-in server: the scores of the lessons' games (played in the lessons'
// Lua scripts through VNetMgr). Game/SaveGameStatus keeps a score of the logged-in user for a game
// and answers with that user's best score for it; Game/GetGameRanks answers the game's ranking:
// each player's best score, highest first (ties in the order the players first played), at most
// Count rows.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    /// <summary>
    /// Every score saved, in order.
    /// </summary>
    public sealed class GameState
    {
        public readonly List<(string Phone, string NickName, string GameName, int Score)> Scores = new List<(string, string, string, int)>();
    }

    public static class GameApi
    {
        public static void Register(ApiServer s)
        {
            s.Route("Game/SaveGameStatus", SaveGameStatus);
            s.Route("Game/GetGameRanks", GetGameRanks);
        }

        static GameState State(Request r) => r.Server.GetState<GameState>("game");

        static Reply SaveGameStatus(Request r) => AccountApi.WithUser(r, u =>
        {
            string game = r.Str("GameName");
            if (string.IsNullOrEmpty(game))
            {
                return Reply.Fail("游戏名称不能为空");
            }
            string phone = (string)u["Phone"];
            State(r).Scores.Add((phone, (string)u["NickName"] ?? "", game, r.Int("Score")));
            int best = State(r).Scores.Where(x => x.GameName == game && x.Phone == phone).Max(x => x.Score);
            return Reply.Ok(new JsonObject { ["GameName"] = game, ["Score"] = r.Int("Score"), ["BestScore"] = best });
        });

        static Reply GetGameRanks(Request r) => AccountApi.WithUser(r, u =>
        {
            string game = r.Str("GameName");
            // A player's first best score stands for them; the sort is stable, so ties keep the order of first play.
            var best = State(r).Scores.Where(x => x.GameName == game).GroupBy(x => x.Phone).Select(g => g.MaxBy(x => x.Score));
            var rows = new JsonArray();
            int rank = 0;
            foreach (var b in best.OrderByDescending(b => b.Score).Take(r.Int("Count")))
            {
                rows.Add(new JsonObject { ["Rank"] = ++rank, ["NickName"] = b.NickName, ["Score"] = b.Score });
            }
            return Reply.Ok(rows);
        });
    }
}
