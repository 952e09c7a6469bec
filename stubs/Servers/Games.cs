// The game server's arcade: published games, plays, reports, the admin's notes and the version notice.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;

namespace Servers
{
    public partial class StandIn
    {
        IEnumerable<JsonObject> Published() => All("games").Where(g => g["published"]?.ToJsonString() == "true");

        static int Plays(JsonObject game) => game["plays"]?.GetValue<int>() ?? 0;

        /// <summary>
        /// The game with its owner filled in as a user.
        /// </summary>
        JsonObject Populated(JsonObject game)
        {
            var shown = game.DeepClone().AsObject();
            var owner = Load("users", S(game, "ownerId"));
            shown["owner"] = owner == null ? null : Public(owner);
            return shown;
        }

        Reply List(IEnumerable<JsonObject> games) => Ok(new JsonArray(games.Select(Populated).ToArray()));

        Reply NewestGames() => List(Published().OrderByDescending(g => S(g, "createdAt"), StringComparer.Ordinal));

        Reply PopularGames(string sort, string limit)
        {
            var games = Published();
            if (sort == "plays")
                games = games.OrderByDescending(Plays);
            if (int.TryParse(limit, out int n))
                games = games.Take(n);
            return List(games);
        }

        Reply GetGame(string id)
        {
            var game = Load("games", id);
            return game == null ? Error(404, "No such game") : Ok(Populated(game));
        }

        Reply PlayGame(string id)
        {
            var game = Load("games", id);
            if (game == null)
                return Error(404, "No such game");
            game["plays"] = Plays(game) + 1;
            Save("games", game);
            return Text(200, Plays(game).ToString());
        }

        Reply Publish(HttpListenerRequest request, string body)
        {
            var user = SignedIn(request);
            if (user == null)
                return Error(401, "Sign in to publish");
            var game = Parse(body);
            game.Remove("owner");
            game["_id"] = NewId();
            game["ownerId"] = S(user, "_id");
            game["plays"] = 0;
            game["createdAt"] = Now();
            Save("games", game);
            return Ok(Populated(game));
        }

        /// <summary>
        /// Replaces the owner's game, keeping what the server set: id, owner, plays, creation time and the admin's note.
        /// </summary>
        Reply Republish(HttpListenerRequest request, string id, string body)
        {
            var old = Load("games", id);
            if (old == null)
                return Error(404, "No such game");
            var user = SignedIn(request);
            if (user == null)
                return Error(401, "Sign in to publish");
            if (S(old, "ownerId") != S(user, "_id"))
                return Error(403, "Not your game");
            var game = Parse(body);
            game.Remove("owner");
            foreach (string kept in new[] { "_id", "ownerId", "plays", "createdAt", "adminMessage" })
                game[kept] = old[kept]?.DeepClone();
            Save("games", game);
            return Ok(Populated(game));
        }

        Reply Report(HttpListenerRequest request, string id, string reason, string comments)
        {
            var user = SignedIn(request);
            if (user == null)
                return Error(401, "Sign in to report");
            if (Load("games", id) == null)
                return Error(404, "No such game");
            Save("reports", new JsonObject
            {
                ["_id"] = NewId(), ["game"] = id, ["reason"] = reason, ["comments"] = comments, ["user"] = S(user, "_id"), ["createdAt"] = Now()
            });
            return Text(200, "Reported");
        }

        Reply Note(string id, string text)
        {
            var game = Load("games", id);
            if (game == null)
                return Error(404, "No such game");
            game["adminMessage"] = text;
            Save("games", game);
            return Ok(Populated(game));
        }

        Reply Version(string client)
        {
            bool current = System.Version.TryParse(client, out var version) && version >= System.Version.Parse(clientVersion);
            return Text(200, current ? "" : "Version " + clientVersion + " is out: please update.");
        }
    }
}
