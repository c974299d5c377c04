// Stand-in for the game's backend: every endpoint Server.cs calls, answered from what it is sent, on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GameServer
{
    public class Backend : IDisposable
    {
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true };
        static readonly JsonNodeOptions NodeOptions = new JsonNodeOptions { PropertyNameCaseInsensitive = true };

        readonly object gate = new object();
        WebApplication app;
        JsonObject catalogue;
        string dataFile;
        int minimumVersion;
        Data data = new Data();

        public string BaseUrl { get; private set; }

        // port 0 picks a free port; dataFile keeps players across restarts; catalogFile defaults to catalogue.json beside this assembly.
        public static Backend Start(int port = 0, string dataFile = null, string catalogFile = null, int minimumVersion = 0)
        {
            Backend backend = new Backend { dataFile = dataFile, minimumVersion = minimumVersion };
            catalogFile ??= Path.Combine(Path.GetDirectoryName(typeof(Backend).Assembly.Location), "catalogue.json");
            backend.catalogue = JsonNode.Parse(File.ReadAllText(catalogFile)).AsObject();
            if (dataFile != null && File.Exists(dataFile))
            {
                backend.data = JsonSerializer.Deserialize<Data>(File.ReadAllText(dataFile), Options);
            }
            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls("http://127.0.0.1:" + port);
            backend.app = builder.Build();
            backend.Map();
            backend.app.Start();
            backend.BaseUrl = backend.app.Urls.First() + "/";
            return backend;
        }

        public void Dispose()
        {
            app.StopAsync().GetAwaiter().GetResult();
            app.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }

        // What the backend stored, for tests: a player shaped as the login answer (null when unknown), and the error log.
        public string GetPlayer(int playerId)
        {
            return Read(() => data.Accounts.FirstOrDefault(a => a.Player.PlayerID == playerId));
        }

        public string GetPlayer(string userName)
        {
            return Read(() => data.Accounts.FirstOrDefault(a => Same(a.Player.UserName, userName)));
        }

        public string GetErrorLog()
        {
            lock (gate)
            {
                return JsonSerializer.Serialize(data.ErrorLog, Options);
            }
        }

        string Read(Func<Account> find)
        {
            lock (gate)
            {
                Account account = find();
                return account == null ? null : JsonSerializer.Serialize(Bundle(account), Options);
            }
        }

        void Map()
        {
            foreach (string[] route in new[] { new[] { "api/characters", "Characters" }, new[] { "api/characters/skins", "CharacterSkins" },
                new[] { "api/icons", "Icons" }, new[] { "api/bullets", "Bullets" }, new[] { "api/powerups", "Powerups" },
                new[] { "api/purchase", "Purchases" }, new[] { "api/levelups", "LevelUps" } })
            {
                app.MapGet(route[0], () => Results.Text(catalogue[route[1]].ToJsonString(), "application/json"));
            }
            Post("api/player/add", Register);
            Post("api/player/addnew", Register);
            Post("api/player/registernew", LinkAccount);
            Post("api/player/changename", ChangeName);
            Post("api/player/login", Login);
            Post("api/player/username/dupcheck", b => !data.Accounts.Any(a => Same(a.Player.UserName, Text(b, "emailusername"))));
            Post("api/player/email/dupcheck", b => !data.Accounts.Any(a => Same(a.Player.Email, Text(b, "email") ?? Text(b, "emailusername"))));
            Post("api/player/facebook/dupcheck", b => !data.Accounts.Any(a => a.Player.FBID != null && a.Player.FBID == Text(b, "fbid")));
            Post("api/player/playerexist", PlayerExists);
            Post("api/player/endGame", EndGame);
            Post("api/player/revive", Revive);
            Post("api/player/updatesettings", UpdateSettings);
            Post("api/characters/purchase", BuyCharacter);
            Post("api/characters/purchase/skin", BuySkin);
            Post("api/characters/set", SetCharacter);
            Post("api/icons/set", b => SetOwned(b, a => a.Icons, (a, id) => a.CurrentIconID = id));
            Post("api/bullets/set", b => SetOwned(b, a => a.Bullets, (a, id) => a.CurrentBulletID = id));
            Post("api/bullets/purchase", BuyBullet);
            Post("api/powerups/change", ChangePowerups);
            Post("api/powerups/upgrade", UpgradePowerup);
            Post("api/purchase", Purchase);
            Post("api/leaderboards/overallTop20", b => Board(b, true, false));
            Post("api/leaderboards/overallPlayer", b => Board(b, true, true));
            Post("api/leaderboards/singleTop20", b => Board(b, false, false));
            Post("api/leaderboards/singlePlayer", b => Board(b, false, true));
            Post("api/errorlog/add", b =>
            {
                data.ErrorLog.Add((b["error"] ?? throw new Refused("No error given.")).Deserialize<ErrorEntry>(Options));
                return true;
            });
        }

        // Requests run one at a time; a refusal answers 400 with its reason as plain text.
        void Post(string path, Func<JsonObject, object> handler)
        {
            app.MapPost(path, async (HttpRequest request) =>
            {
                JsonObject body = (await JsonNode.ParseAsync(request.Body, NodeOptions)).AsObject();
                lock (gate)
                {
                    try
                    {
                        object answer = handler(body);
                        if (dataFile != null)
                        {
                            File.WriteAllText(dataFile, JsonSerializer.Serialize(data, Options));
                        }
                        return Results.Text(JsonSerializer.Serialize(answer, Options), "application/json");
                    }
                    catch (Refused refused)
                    {
                        return Results.Text(refused.Message, "text/plain", null, 400);
                    }
                }
            });
        }

        // A new player owns the chosen character with its base skin, every icon (the first one current), the first bullet, and every powerup at level 1.
        object Register(JsonObject b)
        {
            CheckVersion(b);
            string name = Text(b, "Username"), email = Text(b, "email"), fbid = Text(b, "fbID");
            Refuse(name == null, "Choose a username.");
            Refuse(data.Accounts.Any(a => Same(a.Player.UserName, name)), "That username is already taken.");
            CheckFree(null, email, fbid);
            int characterId = Int(b, "Character") ?? 1;
            JsonNode skin = BaseSkin(characterId) ?? throw new Refused("Unknown character.");
            Account account = new Account { Password = Text(b, "password") };
            account.Player = new PlayerRecord { PlayerID = ++data.LastPlayerID, UserName = name, Email = email, FBID = fbid, Level = 1 };
            account.Characters.Add(account.CurrentCharacterID = characterId);
            account.Skins.Add(account.CurrentCharacterSkinID = (int)skin["CharacterSkinID"]);
            account.Icons.AddRange(catalogue["Icons"].AsArray().Select(i => (int)i["PlayerIconID"]));
            account.CurrentIconID = account.Icons[0];
            account.Bullets.Add(account.CurrentBulletID = (int)catalogue["Bullets"][0]["PlayerBulletID"]);
            foreach (JsonNode powerup in catalogue["Powerups"].AsArray())
            {
                account.PowerupLevels[(int)powerup["PowerupID"]] = 1;
            }
            int[] firstThree = account.PowerupLevels.Keys.Take(3).ToArray();
            (account.Powerup1, account.Powerup2, account.Powerup3) = (firstThree[0], firstThree[1], firstThree[2]);
            data.Accounts.Add(account);
            return Bundle(account);
        }

        object LinkAccount(JsonObject b)
        {
            Account account = Find(b);
            string email = Text(b, "email"), fbid = Text(b, "fbID");
            CheckFree(account, email, fbid);
            if (email != null)
            {
                account.Player.Email = email;
                account.Password = Text(b, "password");
            }
            account.Player.FBID = fbid ?? account.Player.FBID;
            return Bundle(account);
        }

        object ChangeName(JsonObject b)
        {
            Account account = Find(b);
            string name = Text(b, "username");
            Refuse(name == null || data.Accounts.Any(a => a != account && Same(a.Player.UserName, name)), "That username is already taken.");
            account.Player.UserName = name;
            return Bundle(account);
        }

        // A saved player id wins; otherwise email with password, otherwise the Facebook id.
        object Login(JsonObject b)
        {
            CheckVersion(b);
            JsonObject p = b["player"]?.AsObject() ?? new JsonObject();
            int id = Int(p, "playerid") ?? 0;
            string email = Text(p, "email"), password = Text(p, "password"), fbid = Text(p, "fbid");
            Account account = id != 0 ? data.Accounts.FirstOrDefault(a => a.Player.PlayerID == id)
                : email != null ? data.Accounts.FirstOrDefault(a => Same(a.Player.Email, email) && a.Password == password)
                : fbid != null ? data.Accounts.FirstOrDefault(a => a.Player.FBID == fbid) : null;
            return Bundle(account ?? throw new Refused("Player not found. Check your login details."));
        }

        object PlayerExists(JsonObject b)
        {
            int id = PlayerId(b);
            string email = Text(b, "email"), fbid = Text(b, "fbid"), name = Text(b, "username");
            return data.Accounts.Any(a => a.Player.PlayerID == id || (email != null && Same(a.Player.Email, email))
                || (fbid != null && a.Player.FBID == fbid) || (name != null && Same(a.Player.UserName, name)));
        }

        // Experience is a tenth of the score; the lifetime multipliers double gears and experience.
        object EndGame(JsonObject b)
        {
            PlayerRecord p = Find(b).Player;
            long score = Long(b, "score");
            long gained = score / 10 * (p.ExperienceMultiplier ? 2 : 1);
            p.Gears += Long(b, "gears") * (p.GearsMultiplier ? 2 : 1);
            p.TotalKills += Long(b, "enemiesKilled");
            p.TotalScore += score;
            p.HighestScore = Math.Max(p.HighestScore, score);
            p.Experience += gained;
            List<JsonNode> levelUps = new List<JsonNode>();
            for (JsonNode next = LevelUp(p.Level); next != null && p.Experience >= (int)next["RequiredExp"]; next = LevelUp(p.Level))
            {
                p.Experience -= (int)next["RequiredExp"];
                p.Level++;
                levelUps.Add(next);
            }
            return new { player = p, achievements = new { }, experienceGained = gained, levelUps };
        }

        object Revive(JsonObject b)
        {
            Account account = Find(b);
            Pay(account, Long(b, "gearsCost"));
            return account.Player.Gears;
        }

        object UpdateSettings(JsonObject b)
        {
            Account account = Find(b);
            account.Settings = (b["playerSettings"] ?? throw new Refused("No settings given.")).Deserialize<SettingsRecord>(Options);
            return new { settings = account.Settings };
        }

        // Buying a character also gives its base skin.
        object BuyCharacter(JsonObject b)
        {
            Account account = Find(b);
            int id = Int(b, "characterID") ?? 0;
            JsonNode character = Item("Characters", "CharacterID", id) ?? throw new Refused("Unknown character.");
            Refuse(account.Characters.Contains(id), "You already own this character.");
            Pay(account, (int)character["Cost"]);
            account.Characters.Add(id);
            account.Skins = account.Skins.Union(new[] { (int)BaseSkin(id)["CharacterSkinID"] }).ToList();
            return new { player = account.Player, characters = Characters(account) };
        }

        object BuySkin(JsonObject b)
        {
            Account account = Find(b);
            int id = Int(b, "skinID") ?? 0;
            JsonNode skin = Item("CharacterSkins", "CharacterSkinID", id) ?? throw new Refused("Unknown skin.");
            Refuse(!account.Characters.Contains((int)skin["CharacterID"]), "Buy the character before its skins.");
            Refuse(account.Skins.Contains(id), "You already own this skin.");
            Pay(account, (int)skin["Cost"]);
            account.Skins.Add(id);
            return new { player = account.Player, characters = Characters(account) };
        }

        // Without a skin the current one stays if it belongs to the character, else its first owned skin is worn.
        object SetCharacter(JsonObject b)
        {
            Account account = Find(b);
            int id = Int(b, "characterID") ?? Int(b, "id") ?? 0;
            int? skin = Int(b, "skinID");
            Refuse(!account.Characters.Contains(id), "You don't own this character.");
            Refuse(skin != null && (!account.Skins.Contains(skin.Value) || SkinOwner(skin.Value) != id), "You don't own this skin.");
            account.CurrentCharacterSkinID = skin ?? (SkinOwner(account.CurrentCharacterSkinID) == id ? account.CurrentCharacterSkinID
                : account.Skins.First(s => SkinOwner(s) == id));
            account.CurrentCharacterID = id;
            return id;
        }

        object SetOwned(JsonObject b, Func<Account, List<int>> owned, Action<Account, int> set)
        {
            Account account = Find(b);
            int id = Int(b, "id") ?? 0;
            Refuse(!owned(account).Contains(id), "You don't own this item.");
            set(account, id);
            return id;
        }

        object BuyBullet(JsonObject b)
        {
            Account account = Find(b);
            int id = Int(b, "id") ?? 0;
            JsonNode bullet = Item("Bullets", "PlayerBulletID", id) ?? throw new Refused("Unknown bullet.");
            Refuse(account.Bullets.Contains(id), "You already own this bullet.");
            Pay(account, (int)bullet["Cost"]);
            account.Bullets.Add(id);
            return new { player = account.Player, bullets = Bullets(account) };
        }

        object ChangePowerups(JsonObject b)
        {
            Account account = Find(b);
            int[] slots = { Int(b, "powerup1") ?? 0, Int(b, "powerup2") ?? 0, Int(b, "powerup3") ?? 0 };
            Refuse(slots.Distinct().Count() < 3 || slots.Any(s => !account.PowerupLevels.ContainsKey(s)), "Equip three different powerups.");
            (account.Powerup1, account.Powerup2, account.Powerup3) = (slots[0], slots[1], slots[2]);
            return Powerups(account);
        }

        // An upgrade costs the next level's cost; level 5 is the top.
        object UpgradePowerup(JsonObject b)
        {
            Account account = Find(b);
            int id = Int(b, "id") ?? 0;
            Refuse(!account.PowerupLevels.TryGetValue(id, out int level), "Unknown powerup.");
            Refuse(level >= 5, "This powerup is maxed out.");
            Pay(account, (int)Item("Powerups", "PowerupID", id)["Level" + (level + 1) + "Cost"]);
            account.PowerupLevels[id] = level + 1;
            return new { player = account.Player, playerPowerups = Powerups(account) };
        }

        // In-app purchase: a transaction counts once; "gears2x"/"exp2x" are lifetime multipliers, other products add gears.
        object Purchase(JsonObject b)
        {
            Account account = Find(b);
            string product = Text(b, "ProductID"), transaction = Text(b, "TransactionID");
            JsonNode item = catalogue["Purchases"].AsArray().FirstOrDefault(n => (string)n["ProductID"] == product) ?? throw new Refused("Unknown product.");
            Refuse(transaction == null || Text(b, "Receipt") == null, "The purchase has no receipt.");
            Refuse(account.Transactions.Contains(transaction), "This purchase was already processed.");
            PlayerRecord p = account.Player;
            Refuse((product.Contains("gears2x") && p.GearsMultiplier) || (product.Contains("exp2x") && p.ExperienceMultiplier), "You already own this upgrade.");
            p.GearsMultiplier |= product.Contains("gears2x");
            p.ExperienceMultiplier |= product.Contains("exp2x");
            p.Gears += (long)item["Gears"];
            account.Transactions.Add(transaction);
            return p;
        }

        // Overall boards rank by total score, single boards by highest score; "around me" gives up to 10 either side.
        object Board(JsonObject b, bool total, bool aroundPlayer)
        {
            List<Account> ranked = data.Accounts.OrderByDescending(a => total ? a.Player.TotalScore : a.Player.HighestScore).ThenBy(a => a.Player.PlayerID).ToList();
            string name = total ? "total" : "single";
            if (!aroundPlayer)
            {
                List<Account> top = ranked.Take(20).ToList();
                return new Dictionary<string, object> { [name + "LeaderboardTop20"] = top.Select(a => a.Player), [name + "Top20PIcons"] = top.Select(a => a.CurrentIconID) };
            }
            int index = ranked.FindIndex(a => a.Player.PlayerID == (Int(b, "id") ?? 0));
            Refuse(index < 0, "Player not found.");
            List<Account> near = ranked.Skip(Math.Max(0, index - 10)).Take(21).ToList();
            return new Dictionary<string, object>
            {
                [name + "LeaderboardPlayers"] = near.Select(a => a.Player),
                [name + "LeaderboardPIcons"] = near.Select(a => a.CurrentIconID),
                [name + "LeaderboardIndex"] = index
            };
        }

        object Bundle(Account a)
        {
            return new
            {
                player = a.Player,
                characters = Characters(a),
                icons = new { PIcons = a.Icons.Select(i => new { Icon = Item("Icons", "PlayerIconID", i) }), a.CurrentIconID },
                bullets = Bullets(a),
                quests = new { },
                settings = a.Settings,
                powerups = Powerups(a),
                achievements = new { }
            };
        }

        object Characters(Account a)
        {
            return new
            {
                PCharacters = a.Characters.Select(i => new { Character = Item("Characters", "CharacterID", i) }),
                PCharactersSkins = a.Skins.Select(i => new { CharacterSkin = Item("CharacterSkins", "CharacterSkinID", i) }),
                a.CurrentCharacterID,
                a.CurrentCharacterSkinID
            };
        }

        object Bullets(Account a)
        {
            return new { PBullets = a.Bullets.Select(i => new { Bullet = Item("Bullets", "PlayerBulletID", i) }), a.CurrentBulletID };
        }

        object Powerups(Account a)
        {
            return new
            {
                Powerups = a.PowerupLevels.Select(p => new { Powerup = Item("Powerups", "PowerupID", p.Key), Level = p.Value }),
                a.Powerup1,
                a.Powerup2,
                a.Powerup3
            };
        }

        JsonNode Item(string list, string key, int id)
        {
            return catalogue[list].AsArray().FirstOrDefault(n => (int)n[key] == id);
        }

        // A character's base skin is its first skin in the catalogue.
        JsonNode BaseSkin(int characterId)
        {
            return Item("Characters", "CharacterID", characterId) == null ? null : catalogue["CharacterSkins"].AsArray().FirstOrDefault(n => (int)n["CharacterID"] == characterId);
        }

        int SkinOwner(int skinId)
        {
            return (int)Item("CharacterSkins", "CharacterSkinID", skinId)["CharacterID"];
        }

        JsonNode LevelUp(int level)
        {
            return catalogue["LevelUps"].AsArray().FirstOrDefault(n => (int)n["Level"] == level);
        }

        Account Find(JsonObject b)
        {
            int id = PlayerId(b);
            return data.Accounts.FirstOrDefault(a => a.Player.PlayerID == id) ?? throw new Refused("Player not found.");
        }

        void Pay(Account account, long cost)
        {
            Refuse(account.Player.Gears < cost, "You are " + (cost - account.Player.Gears) + " gears short.");
            account.Player.Gears -= cost;
        }

        void CheckFree(Account self, string email, string fbid)
        {
            Refuse(data.Accounts.Any(a => a != self && ((email != null && Same(a.Player.Email, email)) || (fbid != null && a.Player.FBID == fbid))),
                "That account is already registered.");
        }

        // Application.version is compared by its major number.
        void CheckVersion(JsonObject b)
        {
            string version = Text(b, "versionNum");
            Refuse(version != null && int.TryParse(version.Split('.')[0], out int major) && major < minimumVersion,
                "Version " + version + " is out of date. Please update the game.");
        }

        static void Refuse(bool refused, string reason)
        {
            if (refused)
            {
                throw new Refused(reason);
            }
        }

        static int PlayerId(JsonObject b)
        {
            return (b["playerID"] ?? b["player"]?["PlayerID"])?.GetValue<int>() ?? 0;
        }

        static string Text(JsonObject o, string key)
        {
            return o[key] is JsonValue value && value.ToString().Length > 0 ? value.ToString() : null;
        }

        static int? Int(JsonObject o, string key)
        {
            return o[key] is JsonValue value ? value.GetValue<int>() : null;
        }

        static long Long(JsonObject o, string key)
        {
            return o[key] is JsonValue value ? value.GetValue<long>() : 0;
        }

        static bool Same(string a, string b)
        {
            return a != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }
    }

    class Refused : Exception
    {
        public Refused(string reason) : base(reason)
        {
        }
    }

    class Data
    {
        public int LastPlayerID;
        public List<Account> Accounts = new List<Account>();
        public List<ErrorEntry> ErrorLog = new List<ErrorEntry>();
    }

    class Account
    {
        public PlayerRecord Player;
        public string Password;
        public List<int> Characters = new List<int>(), Skins = new List<int>(), Icons = new List<int>(), Bullets = new List<int>();
        public int CurrentCharacterID, CurrentCharacterSkinID, CurrentIconID, CurrentBulletID;
        public Dictionary<int, int> PowerupLevels = new Dictionary<int, int>();
        public int Powerup1, Powerup2, Powerup3;
        public SettingsRecord Settings = new SettingsRecord();
        public List<string> Transactions = new List<string>();
    }

    // Same field names as the game's Player, PlayerSettings and ErrorLogEntry records.
    class PlayerRecord
    {
        public int PlayerID;
        public string UserName, Email, FBID;
        public long Gears;
        public int Level;
        public long Experience, TotalKills, TotalScore, HighestScore;
        public bool GearsMultiplier, ExperienceMultiplier;
    }

    class SettingsRecord
    {
        public float AudioLevel = 1, SFXLevel = 1;
        public bool FiltersEnabled = true, BWEnabled;
    }

    class ErrorEntry
    {
        public int PlayerID;
        public string Type, Error;
    }
}
