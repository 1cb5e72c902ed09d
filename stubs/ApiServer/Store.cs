// Stand-in for the health plan's member database and sign-in directory: the seed data, kept and changed in memory.
using System.Globalization;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace ApiServer;

/// <summary>
/// Holds seed.json in memory (identities, users, members and per-member rows) and answers the lookups that
/// the member API and the sign-in endpoints share. Callers serialise access (one request at a time).
/// </summary>
public sealed class Store
{
    /// <summary>Seed and request JSON is read with case-insensitive property names.</summary>
    public static readonly JsonNodeOptions NodeOptions = new() { PropertyNameCaseInsensitive = true };

    private static readonly string[] _dateFormats = { "MM/dd/yyyy", "M/d/yyyy", "yyyy-MM-dd", "dd.MM.yyyy", "d.M.yyyy", "yyyy-MM-ddTHH:mm:ss", "yyyyMMdd" };

    public Store(string path)
    {
        Seed = (JsonObject)JsonNode.Parse(File.ReadAllText(path), NodeOptions);
        ResolveDates(Seed);
        Identities = Seed["identities"].AsArray().Select(n => n.AsObject()).ToList();
        Users = Seed["users"].AsArray().Select(n => n.AsObject()).ToList();
        foreach (var claim in Seed["claims"].AsArray())
        {
            claim["claimEndDate"] ??= Str(claim, "claimStartDate");
        }
        foreach (var family in Seed["families"].AsArray())
        {
            foreach (var row in family["members"].AsArray())
            {
                Members.Add(ExpandMember(family.AsObject(), row.AsObject()));
            }
        }
    }

    public JsonObject Seed { get; }

    public List<JsonObject> Identities { get; }

    public List<JsonObject> Users { get; }

    /// <summary>Every member, in MemberDetails wire shape plus the seed's extra keys (planType, healthRecordOptIn, ...).</summary>
    public List<JsonObject> Members { get; } = new();

    /// <summary>Communication preferences saved per member number.</summary>
    public Dictionary<string, JsonArray> Preferences { get; } = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>Devices registered for push notifications, by FCM token.</summary>
    public Dictionary<string, JsonNode> Devices { get; } = new();

    /// <summary>Contact-us submissions and PCP changes received while running.</summary>
    public List<JsonNode> Submissions { get; } = new();

    /// <summary>Failed CreateMemberUser attempts per member number.</summary>
    public Dictionary<string, int> Retries { get; } = new(StringComparer.OrdinalIgnoreCase);

    public static string Str(JsonNode n) => n is JsonValue v ? (v.TryGetValue(out string s) ? s : v.ToJsonString()) : null;

    public static string Str(JsonNode o, string key) => o is JsonObject obj && obj.TryGetPropertyValue(key, out var v) ? Str(v) : null;

    public static bool Bool(JsonNode o, string key) => bool.TryParse(Str(o, key), out var b) && b;

    public static bool Same(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

    /// <summary>A member number as typed: hyphens and spaces removed.</summary>
    public static string Digits(string s) => s?.Replace("-", string.Empty).Replace(" ", string.Empty).Trim();

    /// <summary>Wire date without a zone, as the app expects.</summary>
    public static string Wire(DateTime d) => d.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);

    /// <summary>Parses the many date spellings the app sends (culture short dates, ISO with or without offset).</summary>
    public static DateTime? ParseDate(string s)
    {
        if (string.IsNullOrWhiteSpace(s))
        {
            return null;
        }
        s = s.Trim();
        if (s.Length >= 10 && s[4] == '-' && DateTime.TryParseExact(s[..10], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var iso))
        {
            return iso;
        }
        if (DateTime.TryParseExact(s, _dateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d))
        {
            return d;
        }
        return DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d.Date : null;
    }

    public static DateTime Date(JsonNode o, string key) => ParseDate(Str(o, key)) ?? DateTime.MinValue;

    public JsonObject Member(string memberNumber)
    {
        var n = Digits(memberNumber);
        return Members.FirstOrDefault(m => Same(Str(m, "memberNumber"), n));
    }

    public JsonObject MemberBy(string key, string value) =>
        string.IsNullOrWhiteSpace(value) ? null : Members.FirstOrDefault(m => Same(Str(m, key), value));

    public List<JsonObject> Family(string subscriberId) =>
        Members.Where(m => Same(Str(m, "subscriberId"), subscriberId)).OrderBy(m => Str(m, "memberNumber")).ToList();

    /// <summary>The members a profile shows: the whole family for a subscriber's profile, else the member alone.</summary>
    public List<JsonObject> ProfileMembers(string profileMemberNumber)
    {
        var m = Member(profileMemberNumber);
        if (m == null)
        {
            return new List<JsonObject>();
        }
        return Bool(m, "isSubscriber") ? Family(Str(m, "subscriberId")) : new List<JsonObject> { m };
    }

    public static IEnumerable<string> ProfileNumbers(JsonObject user) =>
        user["profiles"].AsArray().Select(p => Str(p, "memberNumber"));

    public JsonObject Identity(string externalId) =>
        string.IsNullOrEmpty(externalId) ? null : Identities.FirstOrDefault(i => Same(Str(i, "externalProviderUserId"), externalId));

    public JsonObject IdentityByName(string userName) => Identities.FirstOrDefault(i => Same(Str(i, "userName"), userName));

    /// <summary>The user (member profile holder) whose link points at this identity, or null when not linked.</summary>
    public JsonObject UserOf(JsonObject identity) =>
        identity == null ? null : Users.FirstOrDefault(u => Same(Str(u, "synevanUID"), Str(identity, "externalProviderUserId")));

    /// <summary>Users that have a profile containing the member.</summary>
    public List<JsonObject> UsersOfMember(string memberNumber) =>
        Users.Where(u => ProfileNumbers(u).Any(p => ProfileMembers(p).Any(m => Same(Str(m, "memberNumber"), Digits(memberNumber))))).ToList();

    /// <summary>The user whose own profile is this member number.</summary>
    public JsonObject UserWithProfile(string memberNumber) =>
        Users.FirstOrDefault(u => ProfileNumbers(u).Any(p => Same(p, Digits(memberNumber))));

    /// <summary>The first profile's member of a user (the member a request falls back to).</summary>
    public JsonObject MainMember(JsonObject user) => user == null ? null : Member(ProfileNumbers(user).FirstOrDefault());

    /// <summary>
    /// Finds whom a demo identity may impersonate: an identity by external id or user name, or the identity
    /// linked to a user whose profiles contain the member number.
    /// </summary>
    public JsonObject ImpersonationTarget(string value)
    {
        value = value?.Trim();
        var identity = Identity(value) ?? IdentityByName(value);
        if (identity != null)
        {
            return identity;
        }
        return UsersOfMember(value).Select(u => Identity(Str(u, "synevanUID"))).FirstOrDefault(i => i != null);
    }

    /// <summary>Creates a sign-in identity that is not linked to any member user yet.</summary>
    public JsonObject CreateIdentity(string userName, string memberNumber)
    {
        var identity = new JsonObject(NodeOptions)
        {
            ["userName"] = userName,
            ["externalProviderUserId"] = Guid.NewGuid().ToString(),
            ["isDemo"] = false,
            ["claims"] = new JsonObject(NodeOptions) { ["MEMBER_NUMBER"] = Digits(memberNumber) },
        };
        Identities.Add(identity);
        return identity;
    }

    /// <summary>Creates the member user for a member: one profile, its own member number.</summary>
    public JsonObject CreateUser(JsonObject member, string email, string phone)
    {
        var user = new JsonObject(NodeOptions)
        {
            ["id"] = Users.Select(u => (int)u["id"]).DefaultIfEmpty(0).Max() + 1,
            ["aysUserName"] = (Str(member, "memberFirstName")?[..1] + Str(member, "memberLastName")).ToLowerInvariant() + Str(member, "memberSuffix"),
            ["synevanUID"] = null,
            ["email"] = email ?? Str(member, "email"),
            ["phone"] = string.IsNullOrEmpty(phone) ? Str(member, "phone") : Regex.Replace(phone, @"\D", string.Empty),
            ["createDate"] = Wire(DateTime.Now),
            ["profiles"] = new JsonArray(new JsonObject(NodeOptions) { ["memberNumber"] = Str(member, "memberNumber"), ["canViewBilling"] = Bool(member, "isSubscriber") }),
        };
        Users.Add(user);
        return user;
    }

    /// <summary>Links the identity to the user; any other user linked to the same identity loses its link.</summary>
    public void Link(JsonObject user, string externalId)
    {
        foreach (var other in Users.Where(u => Same(Str(u, "synevanUID"), externalId)))
        {
            other["synevanUID"] = null;
        }
        user["synevanUID"] = externalId;
    }

    /// <summary>
    /// The identity's claims as strings, empty ones left out. MEMBER_NUMBER and AYS_USERNAME follow the current link; a claim the
    /// identity lacks is taken from the linked member when there is one.
    /// </summary>
    public Dictionary<string, string> Claims(JsonObject identity)
    {
        var seeded = identity["claims"];
        var user = UserOf(identity);
        var member = MainMember(user);
        string Pick(string claim, string memberKey) => Str(seeded, claim) ?? (member == null ? null : Str(member, memberKey)) ?? string.Empty;
        var id = Str(identity, "externalProviderUserId");
        var claims = new Dictionary<string, string>
        {
            ["sub"] = id,
            ["external_provider_user_id"] = id,
            ["preferred_username"] = Str(identity, "userName"),
            ["email"] = Pick("email", "email"),
            ["phone_number"] = Pick("phone_number", "phone"),
            ["IS_DEMO"] = Bool(identity, "isDemo") ? "true" : "false",
            ["MEMBER_NUMBER"] = member != null ? Str(member, "memberNumber") : Str(seeded, "MEMBER_NUMBER") ?? string.Empty,
            ["AYS_USERNAME"] = Str(user, "aysUserName") ?? string.Empty,
            ["given_name"] = Pick("given_name", "memberFirstName"),
            ["family_name"] = Pick("family_name", "memberLastName"),
            ["birthdate"] = Str(seeded, "birthdate") ?? (member == null ? string.Empty : Date(member, "birthDate").ToString("yyyy-MM-dd")),
            ["street_address"] = Pick("street_address", "address1"),
            ["locality"] = Pick("locality", "city"),
            ["region"] = Pick("region", "state"),
            ["postal_code"] = Pick("postal_code", "zipCode"),
            ["country"] = Str(seeded, "country") ?? (member == null ? string.Empty : "US"),
        };
        var name = $"{claims["given_name"]} {claims["family_name"]}".Trim();
        claims["name"] = name.Length > 0 ? name : claims["preferred_username"];
        // A claim without a value is left out, as OpenID Connect expects.
        return claims.Where(kv => !string.IsNullOrEmpty(kv.Value)).ToDictionary();
    }

    /// <summary>Rows of a seed list that belong to the member (key memberNumber, or a members array).</summary>
    public List<JsonObject> Rows(string list, JsonObject member)
    {
        var number = Str(member, "memberNumber");
        return Seed[list].AsArray().Select(r => r.AsObject())
            .Where(r => Same(Str(r, "memberNumber"), number) || (r["members"] is JsonArray a && a.Any(x => Same(Str(x), number))))
            .Select(r =>
            {
                var copy = (JsonObject)r.DeepClone();
                copy.Remove("members");
                return copy;
            })
            .ToList();
    }

    /// <summary>Rows of a seed list whose productId (a string or an array) names the product.</summary>
    public List<JsonObject> ProductRows(string list, string productId) =>
        Seed[list].AsArray().Select(r => r.AsObject())
            .Where(r => r["productId"] is JsonArray a ? a.Any(x => Same(Str(x), productId)) : Same(Str(r, "productId"), productId))
            .Select(r =>
            {
                var copy = (JsonObject)r.DeepClone();
                copy["productId"] = productId;
                return copy;
            })
            .ToList();

    private static JsonObject ExpandMember(JsonObject family, JsonObject row)
    {
        var m = new JsonObject(NodeOptions);
        foreach (var (key, value) in family.Where(kv => kv.Key != "members").Concat(row))
        {
            m[key] = value?.DeepClone();
        }
        var suffix = (int)m["memberSuffix"];
        var subscriberId = Str(m, "subscriberId");
        m["memberNumber"] = subscriberId + suffix.ToString("D2");
        m["name"] = $"{Str(m, "memberFirstName")} {Str(m, "memberLastName")}";
        m["isSubscriber"] = suffix == 1;
        var defaults = new Dictionary<string, JsonNode>
        {
            ["showMedicalInfo"] = true, ["showHealthRecords"] = true, ["medicaidId"] = "N/A", ["asOfDate"] = Wire(DateTime.Today),
            ["isJALVETRA"] = false, ["isPELTENIX"] = true, ["status"] = "Active", ["obgynName"] = null, ["address2"] = null,
            ["subscriberCk"] = int.Parse(subscriberId), ["lineOfBusinessId"] = Str(m, "lineOfBusiness"), ["homeAddressType"] = "H",
            ["epmpEligible"] = false, ["healthRecordOptIn"] = false,
        };
        foreach (var (key, value) in defaults)
        {
            if (!m.ContainsKey(key))
            {
                m[key] = value;
            }
        }
        foreach (var product in m["products"].AsArray())
        {
            product["effDate"] ??= Str(m, "effectiveDate");
        }
        return m;
    }

    /// <summary>Turns '@-30d' / '@+1y' strings anywhere in the seed into dates relative to today.</summary>
    private static void ResolveDates(JsonNode node)
    {
        var keys = node is JsonObject o ? o.Select(kv => kv.Key).ToList() : null;
        var count = node is JsonArray a ? a.Count : keys?.Count ?? 0;
        for (var i = 0; i < count; i++)
        {
            var child = keys != null ? node[keys[i]] : node[i];
            var match = child is JsonValue ? Regex.Match(Str(child) ?? string.Empty, @"^@([+-]\d+)([dy])$") : Match.Empty;
            if (match.Success)
            {
                var n = int.Parse(match.Groups[1].Value);
                var date = match.Groups[2].Value == "d" ? DateTime.Today.AddDays(n) : DateTime.Today.AddYears(n);
                if (keys != null)
                {
                    node[keys[i]] = Wire(date);
                }
                else
                {
                    node[i] = Wire(date);
                }
            }
            else if (child is JsonObject or JsonArray)
            {
                ResolveDates(child);
            }
        }
    }
}
