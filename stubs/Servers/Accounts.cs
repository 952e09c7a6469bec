// The game server's accounts: avatars, user look-ups, sign-up with a mailed verify code, sign-in and account updates.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

namespace Servers
{
    public partial class StandIn
    {
        // Seeded avatars: a head and shoulders, top row first, drawn in each of the eight block colours on Blank (8).
        static readonly string[] AvatarRows =
        {
            ".............", "....xxxxx....", "...xxxxxxx...", "...xx.x.xx...", "...xxxxxxx...", "...xx...xx...", "....xxxxx....",
            ".....xxx.....", "..xxxxxxxxx..", ".xxxxxxxxxxx.", ".xxxxxxxxxxx.", ".xxxxxxxxxxx.", "............."
        };

        /// <summary>
        /// The last verify code mailed to the address, or null if none was.
        /// </summary>
        public string MailedCode(string address)
        {
            string path = MailPath(address);
            if (!File.Exists(path))
                return null;
            string mail = File.ReadAllText(path).Trim();
            return mail.Substring(mail.LastIndexOf(' ') + 1);
        }

        string MailPath(string address) => Path.Combine(folder, "mail", address.ToLowerInvariant() + ".txt");

        void SeedAvatars()
        {
            if (Directory.Exists(Path.Combine(folder, "avatars")))
                return;
            for (int color = 0; color < 8; color++)
            {
                var colors = new JsonArray();
                for (int r = 12; r >= 0; r--)
                    foreach (char cell in AvatarRows[r])
                        colors.Add(cell == 'x' ? color : 8);
                Save("avatars", new JsonObject { ["_id"] = "avatar" + color, ["colors"] = colors });
            }
        }

        Reply Avatars(string limit)
        {
            var boards = All("avatars");
            if (int.TryParse(limit, out int n))
                boards = boards.Take(n);
            return Ok(new JsonArray(boards.ToArray()));
        }

        /// <summary>
        /// The users whose fields equal every condition, ignoring case.
        /// </summary>
        Reply FindUsers(string conditions)
        {
            var wanted = Parse(conditions ?? "{}");
            var found = All("users").Where(u => wanted.All(c => string.Equals(S(u, c.Key), S(wanted, c.Key), StringComparison.OrdinalIgnoreCase)));
            return Ok(new JsonArray(found.Select(Public).ToArray()));
        }

        Reply Register(string body)
        {
            var user = Parse(body);
            string name = S(user, "userName");
            if (string.IsNullOrEmpty(name))
                return Error(400, "A userName is needed");
            if (Taken(name, null))
                return Error(409, "Username taken");
            if (string.IsNullOrEmpty(S(user, "parentEmail")))
                user["parentEmail"] = S(user, "userEmail");
            string address = S(user, "parentEmail");
            if (string.IsNullOrEmpty(address))
                return Error(400, "An e-mail is needed");
            user["_id"] = NewId();
            user["verifiedDate"] = "";
            user["likes"] ??= new JsonArray();
            string code = Random.Shared.Next(1000000).ToString("D6");
            user["verifyCode"] = code;
            Save("users", user);
            // Nothing is sent as mail here: the code is printed and written to the address's file
            // in the data folder's mail folder, one message per address, and MailedCode reads it
            // back from there.
            string mail = "Verify code for " + name + ": " + code;
            Console.WriteLine("mail to " + address + ": " + mail);
            Directory.CreateDirectory(Path.Combine(folder, "mail"));
            File.WriteAllText(MailPath(address), mail + "\n");
            return Ok(Public(user));
        }

        Reply SignIn(HttpListenerRequest request)
        {
            var user = SignedIn(request);
            return user == null ? Error(401, "Wrong name or password") : Ok(Public(user));
        }

        /// <summary>
        /// Updates the user from the body's non-empty fields; a verify code must be the one mailed.
        /// </summary>
        Reply UpdateUser(HttpListenerRequest request, string id, string body)
        {
            var user = Load("users", id);
            if (user == null)
                return Error(404, "No such user");
            var signedIn = SignedIn(request);
            if (signedIn == null || S(signedIn, "_id") != id)
                return Error(401, "Wrong name or password");
            var changes = Parse(body);
            string code = S(changes, "verifyCode");
            if (!string.IsNullOrEmpty(code))
            {
                if (code != S(user, "verifyCode"))
                    return Error(400, "Wrong verify code");
                user["verifiedDate"] = Now();
            }
            string name = S(changes, "userName");
            if (!string.IsNullOrEmpty(name) && name != S(user, "userName"))
            {
                if (Taken(name, id))
                    return Error(409, "Username taken");
                if (user["formerNames"] is not JsonArray former)
                    user["formerNames"] = former = new JsonArray();
                former.Add(S(user, "userName"));
            }
            foreach (var change in changes)
            {
                if (!Empty(change.Value) && change.Key != "_id" && change.Key != "verifyCode" && change.Key != "verifiedDate" && change.Key != "formerNames")
                    user[change.Key] = change.Value.DeepClone();
            }
            Save("users", user);
            return Ok(Public(user));
        }

        bool Taken(string name, string exceptId) =>
            All("users").Any(u => string.Equals(S(u, "userName"), name, StringComparison.OrdinalIgnoreCase) && S(u, "_id") != exceptId);

        /// <summary>
        /// The user whose name (or a former name) and password are the request's Basic credentials.
        /// </summary>
        JsonObject SignedIn(HttpListenerRequest request)
        {
            string header = request.Headers["Authorization"];
            if (header == null || !header.StartsWith("Basic "))
                return null;
            string[] pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6))).Split(':', 2);
            if (pair.Length < 2)
                return null;
            return All("users").FirstOrDefault(u => S(u, "userPass") == pair[1] &&
                (string.Equals(S(u, "userName"), pair[0], StringComparison.OrdinalIgnoreCase) ||
                 (u["formerNames"] as JsonArray ?? new JsonArray()).Any(n => string.Equals((string)n, pair[0], StringComparison.OrdinalIgnoreCase))));
        }

        /// <summary>
        /// A user as others see it: no password, verify code or former names.
        /// </summary>
        static JsonObject Public(JsonObject user)
        {
            var shown = user.DeepClone().AsObject();
            shown.Remove("userPass");
            shown.Remove("verifyCode");
            shown.Remove("formerNames");
            return shown;
        }

        /// <summary>
        /// What JsonUtility writes for an unset field: null, "", 0, false, [] or an object of such.
        /// </summary>
        static bool Empty(JsonNode node) => node switch
        {
            null => true,
            JsonArray array => array.Count == 0,
            JsonObject obj => obj.All(f => Empty(f.Value)),
            _ => node.ToJsonString() is "\"\"" or "0" or "0.0" or "false"
        };
    }
}
