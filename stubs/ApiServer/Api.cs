// Stand-in for the health plan's member API (facets, touchworks, crystalreport, ar, oc, omcmobile, EPMP, push routes).
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using static ApiServer.Store;

namespace ApiServer;

/// <summary>
/// The member API routes of docs/api-contract.md. Every answer is computed from the <see cref="Store"/> for the
/// member the request names (query or JSON body), else for the signed-in identity's member; saves change the
/// store. Member routes need no token; the Users routes that act on the signed-in identity do.
/// </summary>
public sealed class Api
{
    private const string F = "/facets/api/v1/";
    private const string T = "/touchworks/api/v1/";
    private const string C = "/crystalreport/api/v1/";
    private const string E = "/PdfUACompliance/api/v1/epmp/mobile/";
    private const string NotMatched = "One or more fields does not match our records. Please correct the information and try again.";
    private static readonly JsonSerializerOptions _json = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    private readonly Store _store;
    private readonly SignIn _signIn;

    public Api(Store store, SignIn signIn)
    {
        _store = store;
        _signIn = signIn;
    }

    /// <summary>A JSON answer written as is (null becomes the literal null).</summary>
    public static IResult J(JsonNode node) => Results.Content(node == null ? "null" : node.ToJsonString(_json), "application/json", Encoding.UTF8);

    public void Map(WebApplication app)
    {
        string[] save = { "POST", "PUT" };
        string[] any = { "GET", "POST" };

        // A JSON body is read once before the handler runs, so the handlers stay synchronous.
        app.Use(async (c, next) =>
        {
            if (c.Request.ContentType?.Contains("json", StringComparison.OrdinalIgnoreCase) == true)
            {
                var text = await new StreamReader(c.Request.Body).ReadToEndAsync();
                try
                {
                    c.Items["body"] = string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text, NodeOptions);
                }
                catch (JsonException)
                {
                    c.Items["body"] = null;
                }
            }
            await next();
        });

        // Sign-up and sign-in support (I1-I4, I24-I26).
        app.MapMethods(F + "mobile/members/synevan-id-account-action", any, AccountAction);
        app.MapGet(F + "Users/GetMemberDetailsFromToken", UserInfo);
        app.MapGet(F + "Users/GetProfile", GetProfile);
        app.MapMethods(F + "Users/SaveProfile", save, SaveProfile);
        app.MapGet(F + "Users/synevan-id-account", SynevanAccount);
        app.MapPost(F + "Users/CreateMemberUser", CreateMemberUser);
        app.MapPost(F + "Users/associate-synevan-id", Associate);

        // Plan activity and coverage (I5-I17, I29-I31).
        app.MapGet(F + "Mobile/members/member-summary/{memberNumber?}", (HttpContext c, string memberNumber) => With(c, m => MemberSummary(c, m), memberNumber));
        app.MapGet(F + "Claims/GetMemberClaimHistory", (HttpContext c) => With(c, Claims));
        app.MapGet(F + "Claims/GetClaimDetails", (HttpContext c) => ClaimDetail(Q(c, "claimId")));
        app.MapGet(F + "PriorAuthorizations/GetMemberPriorAuths", (HttpContext c) => With(c, PriorAuths));
        app.MapGet(F + "copay/medical", (HttpContext c) => J(MedicalCopays(Product(c, "M"))));
        app.MapGet(F + "CoPay/GetMedicalCoPay", (HttpContext c) => J(MedicalCopays(Product(c, "M"))));
        app.MapGet(F + "CoPay/GetFlatMedicalCoPay", (HttpContext c) => J(Flat("coPayFlatMedicals", MedicalCopays(Product(c, "M")))));
        app.MapGet(F + "copay/dental", (HttpContext c) => J(Arr(_store.ProductRows("dentalCopays", Product(c, "D")))));
        app.MapGet(F + "CoPay/GetFlatDentalCoPay", (HttpContext c) => J(Flat("coPayFlatDentals", new JsonArray(new JsonObject
        {
            ["servicingGroup"] = "Dental", ["order"] = 1, ["copays"] = Arr(_store.ProductRows("dentalCopays", Product(c, "D"))),
        }))));
        app.MapGet(F + "PharmacyBenefits/GetPharmacyBenefits", (HttpContext c) => J(Arr(_store.ProductRows("pharmacyCopays", Product(c, "P")))));
        app.MapGet(F + "facilities/find-a-doctor", (HttpContext c) => With(c, m => J(new JsonObject
        {
            ["url"] = $"{Base(c)}find-a-doctor?memberCk={Str(m, "memberCk")}", ["internal"] = false,
        })));
        app.MapGet("/find-a-doctor", FindDoctorPage);
        app.MapMethods(F + "Billing/GetMemberInvoices", any, Invoices);
        app.MapGet(F + "MemberAddressChange/GetMemberAddressDetails", (HttpContext c) => With(c, Address));
        app.MapMethods(F + "MemberAddressChange/ChangeMemberAddress", save, SaveAddress);
        app.MapGet(F + "Translations/GetStates", () => J(_store.Seed["states"].DeepClone()));
        app.MapGet(F + "communication-preferences", (HttpContext c) => With(c, m => J(Preferences(m))));
        app.MapMethods(F + "communication-preferences", save, SavePreferences);
        app.MapGet(F + "health-record/authorization", (HttpContext c) => With(c, m => J(Authorization(m))));
        app.MapMethods(F + "health-record/authorization", save, (HttpContext c) => With(c, m =>
        {
            m["healthRecordOptIn"] = Bool(Body(c), "optIn");
            return J(Authorization(m));
        }));
        app.MapGet(F + "MemberPcpChange/pcp", (HttpContext c) => J(Providers(p => Has(p, Q(c, "name", "pcpName", "providerName", "search", "q")))));
        app.MapGet(F + "MemberPCPChange/GetPCPByBookCode", (HttpContext c) => J(Providers(p => Same(Str(p, "bookCode"), Q(c, "bookCode")))));
        app.MapPost(F + "MemberPCPChange/MemberPCPInsert", ChangePcp);

        // Documents (H2-H5, I14, I22, I23) and the contact-us survey (I27, I28).
        app.MapGet(F + "helpfullinks/member-guide", (HttpContext c) => J(new JsonObject
        {
            ["url"] = Base(c) + "documents/member-guide.pdf" + (Member(c) is JsonObject m ? "?memberNumber=" + Str(m, "memberNumber") : string.Empty),
        }));
        app.MapGet("/documents/member-guide.pdf", (HttpContext c) =>
            Pdf("Member Guide", Lines("memberGuide").Concat(Member(c) is JsonObject m ? MemberLines(m) : Enumerable.Empty<string>())));
        app.MapGet("/~/media/Files/PDF/NVStandard15Taglines.ashx", () => Pdf("Language Assistance", Lines("languageAssistance")));
        app.MapGet(C + "ays/GetFiservMemberIdCardSidesAsBase64PngImages", (HttpContext c) => With(c, IdCard));
        app.MapGet(C + "sbc/StreamOutSbcReportByMember", (HttpContext c) => With(c, m => Pdf("Summary of Benefits and Coverage", Sbc(m))));
        app.MapGet(C + "ays/StreamOutEOBByclaimId", (HttpContext c) => Eob(Q(c, "claimId")));
        app.MapGet(C + "memberkit/StreamOutMemberKit", (HttpContext c) => With(c, m => Pdf("Member Kit", Sbc(m))));
        app.MapGet(C + "BillingDocuments/StreamOutMemberInvoice", (HttpContext c) => InvoicePdf(Q(c, "invoiceNumber")));
        app.MapGet("/oc/api/v1/ClientSurvey/GetSurveyDetails", () => J(_store.Seed["survey"].DeepClone()));
        app.MapPost("/oc/api/v1/ClientSurvey/SaveSurveyDetails", (HttpContext c) => Submitted("contactUs", Body(c)));

        // Referrals, health records, care locations (H1, H6-H15).
        app.MapGet("/ar/api/v1/SearchReferral/MemberReferralsBySubscriberId", Referrals);
        app.MapGet(T + "Medications/GetPatientMedications", (HttpContext c) => With(c, m => Rows(m, "medications", "datePrescribed")));
        app.MapGet(T + "Vitals/GetPatientVitals", (HttpContext c) => With(c, m => Rows(m, "vitals", "datePerformed", int.TryParse(Q(c, "numberOfVitals"), out var n) ? n : 0)));
        app.MapGet(T + "allergens", (HttpContext c) => With(c, m => Rows(m, "allergens", null)));
        app.MapGet(T + "immunizations", (HttpContext c) => With(c, m => Rows(m, "immunizations", "recordedDTTM")));
        app.MapGet(T + "results", (HttpContext c) => With(c, m => TestResults(m, int.TryParse(Q(c, "numberOfDaysToReturn"), out var d) && d > 0 ? d : 36500)));
        app.MapGet(T + "Results/GetResultItems", (HttpContext c) => ResultItems(Q(c, "activityHeaderId", "id")));
        app.MapGet(T + "Documents/GetScannedDocumentContent1", (HttpContext c) => ScannedDocument(Q(c, "accessionNumber")));
        app.MapGet(T + "Problems/GetPatientActiveProblems", (HttpContext c) => With(c, m => Rows(m, "problems", "recordedDTTM")));
        app.MapGet("/omcmobile/api/v1.1/CareLocations/care-locations", (HttpContext c) => J(Arr(_store.Seed["careLocations"].AsArray()
            .OrderBy(r => Same(Str(r, "zip"), Q(c, "zipcode", "zip")) ? 0 : 1).Select(r => r.DeepClone()))));

        // EPMP and push notifications (H16-H20).
        app.MapPost(E + "is-eligible", (HttpContext c) => With(c, m => J(Bool(m, "epmpEligible"))));
        app.MapPost(E + "alerts", (HttpContext c) => With(c, m => J(Arr(_store.Rows("epmpAlerts", m).OrderBy(a => (int)a["order"])))));
        app.MapMethods(E + "email", save, (HttpContext c) => With(c, m =>
        {
            m["email"] = Str(Body(c), "email") ?? Str(m, "email");
            return J(true);
        }));
        app.MapPost("/TORVERELMobile/api/v1/pushnotifications/configure-device", (HttpContext c) =>
        {
            var id = Str(Body(c), "id");
            if (string.IsNullOrEmpty(id))
            {
                return Results.BadRequest(new { message = "The device id is required." });
            }
            _store.Devices[id] = Body(c).DeepClone();
            return J(Body(c));
        });
        app.MapGet("/TORVERELMobile/api/v1/pushnotifications/device-info/{**id}", (string id) =>
            J(_store.Devices.TryGetValue(Uri.UnescapeDataString(id ?? string.Empty), out var d) ? d.DeepClone() : null));
    }

    // ---- request helpers ----

    private static JsonNode Body(HttpContext c) => c.Items.TryGetValue("body", out var b) ? b as JsonNode : null;

    private static string Q(HttpContext c, params string[] names) =>
        names.Select(n => c.Request.Query[n].ToString()).FirstOrDefault(v => !string.IsNullOrWhiteSpace(v))?.Trim();

    /// <summary>The first of the named values in the query, else in the JSON body.</summary>
    private static string V(HttpContext c, params string[] names) =>
        Q(c, names) ?? names.Select(n => Str(Body(c), n)).FirstOrDefault(v => !string.IsNullOrWhiteSpace(v))?.Trim();

    private static string Base(HttpContext c) => $"{c.Request.Scheme}://{c.Request.Host}{c.Request.PathBase}/";

    /// <summary>
    /// The member a request names: memberNumber (or memberId, member), subscriberId + memberSuffix, mrn or memberCk
    /// (memberKey, memeCk), in the query or the body; when it names none, the signed-in identity's first profile member.
    /// </summary>
    private JsonObject Member(HttpContext c, string memberNumber = null)
    {
        var number = memberNumber ?? V(c, "memberNumber", "memberId", "member");
        var subscriber = Digits(V(c, "subscriberId", "patientSubscriberId"));
        var suffix = int.TryParse(V(c, "memberSuffix", "patientMemberSuffix"), out var s) ? s : 1;
        var mrn = V(c, "mrn");
        var ck = V(c, "memberCk", "memberKey", "memeCk");
        return number != null ? _store.Member(number)
            : subscriber != null ? _store.Member(subscriber[..Math.Min(9, subscriber.Length)] + suffix.ToString("D2"))
            : mrn != null ? _store.MemberBy("mrn", mrn)
            : ck != null ? _store.MemberBy("memberCk", ck)
            : _store.MainMember(_store.UserOf(_signIn.IdentityOf(c)));
    }

    /// <summary>Answers for the member the request names, or 404 when that member does not exist.</summary>
    private IResult With(HttpContext c, Func<JsonObject, IResult> answer, string memberNumber = null) =>
        Member(c, memberNumber) is JsonObject m ? answer(m) : NotFound("No member matches the request.");

    private static IResult NotFound(string message) => Results.Json(new { message }, statusCode: 404);

    private static JsonArray Arr<TNode>(IEnumerable<TNode> items) where TNode : JsonNode => new(items.Cast<JsonNode>().ToArray());

    /// <summary>A new object with copies of the named keys.</summary>
    private static JsonObject Pick(JsonNode source, params string[] keys) =>
        new(keys.Select(k => KeyValuePair.Create(k, source[k]?.DeepClone())));

    /// <summary>Adds the member's names and number, as the claim and prior-auth models carry them.</summary>
    private static JsonObject Named(JsonObject o, JsonObject m)
    {
        o["memberFirstName"] = Str(m, "memberFirstName");
        o["memberLastName"] = Str(m, "memberLastName");
        o["memberFullName"] = Str(m, "name");
        o["memberNumber"] = Str(m, "memberNumber");
        return o;
    }

    private static string Short(JsonNode o, string key) =>
        ParseDate(Str(o, key)) is DateTime d ? d.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) : string.Empty;

    /// <summary>The product id asked for, else the named member's product of that class.</summary>
    private string Product(HttpContext c, string productClass) => Q(c, "productId", "planId")
        ?? Member(c)?["products"].AsArray().Where(p => Str(p, "productClass") == productClass).Select(p => Str(p, "productId")).FirstOrDefault()
        ?? string.Empty;

    private static bool Has(JsonNode provider, string text) => string.IsNullOrWhiteSpace(text)
        || $"{Str(provider, "providerName")} {Str(provider, "groupName")}".Contains(text.Trim(), StringComparison.OrdinalIgnoreCase);

    private IEnumerable<string> Lines(string list) => _store.Seed[list].AsArray().Select(Str);

    // ---- sign-up and sign-in support ----

    /// <summary>What the member verification screen should do: 0 not found, 1 log in, 2 create, 3 link, 4 several accounts.</summary>
    private IResult AccountAction(HttpContext c)
    {
        var number = Digits(V(c, "memberNumber", "memberId")) ?? string.Empty;
        var m = bool.TryParse(V(c, "isMedicaid"), out var medicaid) && medicaid ? _store.MemberBy("medicaidId", number) : _store.Member(number) ?? _store.MemberBy("medicaidId", number);
        JsonObject Action(int code, string name, string description) => new()
        {
            ["statusCode"] = code, ["memberNumber"] = m == null ? number : Str(m, "memberNumber"), ["statusName"] = name,
            ["statusDescription"] = description, ["statusDescription2"] = string.Empty, ["statusMessage"] = description,
        };
        if (m == null || ParseDate(V(c, "dateOfBirth", "dob", "birthDate")) != Date(m, "birthDate"))
        {
            return J(Action(0, "NoActionAvailable", "We could not find a member with that member number and date of birth. Please check them and try again."));
        }
        var users = _store.UsersOfMember(Str(m, "memberNumber"));
        var linked = users.Count(u => !string.IsNullOrEmpty(Str(u, "synevanUID")));
        return J(linked > 1 ? Action(4, "MultipleAccounts", "More than one {0} account is set up for this member. Sign in to link the one you use.")
            : linked == 1 ? Action(1, "Login", "You already have a {0} account. Please log in.")
            : users.Count > 0 ? Action(3, "LinkAccount", "Your plan account is not linked to a {0} sign-in yet. Create your sign-in to link it.")
            : Action(2, "CreateAccount", "Let's create your {0} account."));
    }

    /// <summary>The signed-in identity and its linked user, or the error answer (401 without a valid token, 404 when not linked).</summary>
    private (JsonObject Identity, JsonObject User, IResult Error) SignedIn(HttpContext c, bool nullWhenUnlinked = false)
    {
        var identity = _signIn.IdentityOf(c);
        var user = _store.UserOf(identity);
        return (identity, user, identity == null ? Results.StatusCode(401)
            : user != null ? null
            : nullWhenUnlinked ? J(null) : NotFound("This sign-in is not linked to a member account yet."));
    }

    private IResult UserInfo(HttpContext c)
    {
        var (identity, user, error) = SignedIn(c);
        if (error != null)
        {
            return error;
        }
        var main = _store.MainMember(user);
        var profiles = new JsonArray();
        foreach (var profile in user["profiles"].AsArray())
        {
            var number = Str(profile, "memberNumber");
            var owner = _store.Member(number);
            var details = Arr(_store.ProfileMembers(number).Select(x =>
            {
                var d = (JsonObject)x.DeepClone();
                d["canViewBilling"] = Bool(profile, "canViewBilling");
                d["showHealthRecords"] = Bool(x, "showHealthRecords") && Bool(owner, "healthRecordOptIn");
                return d;
            }));
            var p = Pick(owner, "effectiveDate", "groupName", "isOffExchangeMember");
            p["memberNumber"] = number;
            p["memberDetails"] = details;
            p["canViewBilling"] = Bool(profile, "canViewBilling");
            p["id"] = profiles.Count + 1;
            p["type"] = "Member";
            p["facetsIdentifier"] = $"{Str(owner, "subscriberId")}-{number[^2..]}";
            p["facetsIdentifierName"] = Str(owner, "planType");
            p["lastLogindate"] = Str(identity, "lastLogin");
            p["active"] = true;
            p["usId"] = user["id"].DeepClone();
            profiles.Add(p);
        }
        return J(new JsonObject
        {
            ["id"] = user["id"].DeepClone(), ["firstName"] = Str(main, "memberFirstName"), ["lastName"] = Str(main, "memberLastName"),
            ["dob"] = Str(main, "birthDate"), ["emailAddress"] = Str(user, "email"), ["aysUserName"] = Str(user, "aysUserName"),
            ["synevanID"] = Str(identity, "userName"), ["synevanUserID"] = Str(user, "synevanUID"),
            ["synevanEmailAddress"] = _store.Claims(identity).GetValueOrDefault("email"), ["lastLoginDate"] = Str(identity, "lastLogin"),
            ["createDate"] = Str(user, "createDate"), ["active"] = true, ["phone"] = Str(user, "phone"), ["fax"] = null,
            ["auditUser"] = null, ["auditDate"] = null, ["isSSO"] = false, ["acceptedRules"] = true, ["memberProfiles"] = profiles,
        });
    }

    /// <summary>The login gate: synevanUID is the external id of the identity linked to the user; null when not linked.</summary>
    private IResult GetProfile(HttpContext c)
    {
        var (identity, user, error) = SignedIn(c, true);
        return error ?? J(new JsonObject
        {
            ["synevanUserId"] = Str(identity, "userName"), ["synevanUID"] = Str(user, "synevanUID"),
            ["USUS_SYNEVAN_EMAIL_ADDRESS"] = _store.Claims(identity).GetValueOrDefault("email"), ["aysUserId"] = Str(user, "aysUserName"),
            ["name"] = Str(_store.MainMember(user), "name"), ["aysEmail"] = Str(user, "email"), ["phone"] = Str(user, "phone") ?? string.Empty,
        });
    }

    private IResult SaveProfile(HttpContext c)
    {
        var (identity, user, error) = SignedIn(c);
        if (error != null)
        {
            return error;
        }
        user["email"] = V(c, "aysEmail") ?? Str(user, "email");
        user["phone"] = Regex.Replace(V(c, "phone") ?? Str(user, "phone") ?? string.Empty, @"\D", string.Empty);
        if (V(c, "USUS_SYNEVAN_EMAIL_ADDRESS") is string email && identity["claims"] is JsonObject claims)
        {
            claims["email"] = email;
        }
        return J(true);
    }

    private IResult SynevanAccount(HttpContext c)
    {
        var number = Digits(V(c, "memberNumber", "memberId")) ?? string.Empty;
        var user = _store.UsersOfMember(number).FirstOrDefault(u => !string.IsNullOrEmpty(Str(u, "synevanUID")));
        return J(user == null ? null : new JsonObject
        {
            ["memberNumber"] = number, ["synevanUid"] = Str(user, "synevanUID"), ["synevanUserName"] = Str(_store.Identity(Str(user, "synevanUID")), "userName"),
        });
    }

    /// <summary>Checks the typed details against the member and creates (or reuses) the member user: code 1 + userId.</summary>
    private IResult CreateMemberUser(HttpContext c)
    {
        var number = Digits(V(c, "memberNumber")) ?? string.Empty;
        var m = Bool(Body(c), "isMedicaid") ? _store.MemberBy("medicaidId", number) : _store.Member(number) ?? _store.MemberBy("medicaidId", number);
        bool Differs(string key, string memberKey) => V(c, key) is string typed && !Same(typed, Str(m, memberKey));
        JsonObject Result(int code, string message, string userId, int retry) => new()
        {
            ["code"] = code, ["statusCode"] = code, ["resultCode"] = code, ["message"] = message, ["userId"] = userId, ["retryAttempt"] = retry,
        };
        if (m == null || Differs("firstName", "memberFirstName") || Differs("lastName", "memberLastName") || Differs("zipCode", "zipCode")
            || (ParseDate(V(c, "dateOfBirth")) is DateTime born && born != Date(m, "birthDate")))
        {
            _store.Retries[number] = _store.Retries.GetValueOrDefault(number) + 1;
            return J(Result(3, NotMatched, null, _store.Retries[number]));
        }
        var memberNumber = Str(m, "memberNumber");
        var user = _store.UserWithProfile(memberNumber);
        if (user != null && Same(Str(user, "synevanUID"), Str(_signIn.IdentityOf(c), "externalProviderUserId")))
        {
            return J(Result(2, "This account is already linked to your sign-in.", memberNumber, 0));
        }
        user ??= _store.CreateUser(m, V(c, "email"), V(c, "phone"));
        _store.Retries.Remove(number);
        return J(Result(1, "Your account was created.", memberNumber, 0));
    }

    /// <summary>Links the sign-in identity (synevanId, else the bearer's) to the member user of registerUsername.</summary>
    private IResult Associate(HttpContext c)
    {
        var identity = _store.Identity(V(c, "synevanId")) ?? _signIn.IdentityOf(c);
        var user = _store.UserWithProfile(V(c, "registerUsername", "memberNumber") ?? string.Empty);
        if (identity == null || user == null)
        {
            return NotFound(identity == null ? "The sign-in identity is unknown." : "No member account has that member number.");
        }
        _store.Link(user, Str(identity, "externalProviderUserId"));
        return J(true);
    }

    // ---- plan activity and coverage ----

    private IResult MemberSummary(HttpContext c, JsonObject m)
    {
        var number = Str(m, "memberNumber");
        var user = _store.UserOf(_signIn.IdentityOf(c));
        var members = (user == null ? null : ProfileNumbers(user).Select(_store.ProfileMembers).FirstOrDefault(l => l.Any(x => Same(Str(x, "memberNumber"), number))))
            ?? _store.Family(Str(m, "subscriberId"));
        var sums = _store.Rows("accumulators", m).FirstOrDefault();
        var catalog = _store.Seed["productCatalog"].AsArray();
        return J(new JsonObject
        {
            ["isMedicaid"] = Str(m, "medicaidId") != "N/A",
            ["members"] = Arr(members.Select(x =>
            {
                var o = Pick(x, "name", "isSubscriber", "memberNumber", "effectiveDate", "planType");
                o["pcp"] = Str(x, "pcpName");
                o["obGyn"] = Str(x, "obgynName");
                o["dob"] = Str(x, "birthDate");
                o["displayEffectiveDate"] = Short(x, "effectiveDate");
                return o;
            })),
            ["deductiblesAccumulators"] = new JsonObject
            {
                ["currentYear"] = DateTime.Today.Year,
                ["medical"] = sums?["medical"]?.DeepClone() ?? new JsonArray(),
                ["dental"] = sums?["dental"]?.DeepClone() ?? new JsonArray(),
            },
            ["benefitSummary"] = new JsonObject
            {
                ["products"] = Arr(m["products"].AsArray().SelectMany(p => catalog.Where(x => Same(Str(x, "productId"), Str(p, "productId")))).Select(x => x.DeepClone())),
            },
        });
    }

    private IResult Claims(JsonObject m) => J(Arr(_store.Rows("claims", m).OrderByDescending(r => Date(r, "claimStartDate"))
        .Select(r => Named(Pick(r, "claimId", "claimType", "claimStatus", "claimTotalCharges", "memberResponsibility", "providerName", "claimStartDate"), m))));

    private (JsonObject Claim, JsonObject Member) FindClaim(string claimId)
    {
        var claim = _store.Seed["claims"].AsArray().FirstOrDefault(r => Same(Str(r, "claimId"), claimId))?.AsObject();
        return (claim, claim == null ? null : _store.Member(Str(claim, "memberNumber")));
    }

    /// <summary>One claim with its lines and message codes; dates as MM/dd/yyyy strings, shown verbatim by the app.</summary>
    private IResult ClaimDetail(string claimId)
    {
        var (r, m) = FindClaim(claimId);
        if (r == null)
        {
            return NotFound($"No claim {claimId}.");
        }
        var d = Named(Pick(r, "claimId", "claimType", "claimStatus", "claimTotalCharges", "paidAmount", "memberResponsibility", "providerName", "eobLineOfBusinessId"), m);
        d["subscriberId"] = Str(m, "subscriberId");
        d["memberCheck"] = m["memberCk"].DeepClone();
        foreach (var key in new[] { "claimStartDate", "claimEndDate", "claimProcessedDate" })
        {
            d[key] = Short(r, key);
        }
        d["eobDate"] = Short(r, "claimProcessedDate");
        var seq = 0;
        d["claimDetails"] = Arr(r["lines"].AsArray().Select(l =>
        {
            var x = (JsonObject)l.DeepClone();
            x["claimId"] = claimId;
            x["sequenceNumber"] = ++seq;
            x["fromDate"] = Str(r, "claimStartDate");
            x["toDate"] = Str(r, "claimEndDate");
            return x;
        }));
        d["claimMessageCodes"] = Arr(r["codes"].AsArray().Select(x => new JsonObject { ["name"] = Str(x), ["description"] = Str(_store.Seed["messageCodes"], Str(x)) }));
        return J(d);
    }

    private IResult PriorAuths(JsonObject m) => J(Arr(_store.Rows("priorAuths", m).OrderByDescending(r => Date(r, "receivedDate")).Select(r =>
    {
        r["pcp"] = Str(m, "pcpName");
        r["diagnosisVersion"] ??= "ICD10";
        foreach (var d in r["details"].AsArray())
        {
            d["receivedDate"] ??= Str(r, "receivedDate");
        }
        return Named(r, m);
    })));

    private JsonArray MedicalCopays(string productId) => Arr(_store.ProductRows("medicalCopays", productId).OrderBy(r => (double)r["order"]));

    /// <summary>The legacy flat copay shape: the groups plus whether any HMO, PPO or non-plan value is present.</summary>
    private static JsonObject Flat(string key, JsonArray groups)
    {
        var items = groups.SelectMany(g => g["copays"].AsArray()).ToList();
        bool Any(string column) => items.Any(i => !string.IsNullOrWhiteSpace(Str(i, column)));
        return new JsonObject { [key] = groups, ["hasHmoCopays"] = Any("hmoPlanProvider"), ["hasPpoCopays"] = Any("ppoPlanProvider"), ["hasOopCopays"] = Any("nonPlanProvider") };
    }

    private IResult FindDoctorPage(HttpContext c)
    {
        var m = _store.MemberBy("memberCk", Q(c, "memberCk"));
        var rows = string.Concat(_store.Seed["providers"].AsArray().Select(p => $"<li>{WebUtility.HtmlEncode(Str(p, "providerName") + ", " + Str(p, "groupName"))}</li>"));
        var who = m == null ? string.Empty : $"<p>Plan providers for {WebUtility.HtmlEncode(Str(m, "name") + " (" + Str(m, "planType") + ")")}</p>";
        return Results.Content($"<!DOCTYPE html><html><head><title>Find a doctor</title></head><body><h1>Find a doctor</h1>{who}<ul>{rows}</ul></body></html>", "text/html", Encoding.UTF8);
    }

    /// <summary>Invoices of the subscriber created between fromDate and toDate (each ignored when unreadable).</summary>
    private IResult Invoices(HttpContext c)
    {
        var subscriberId = V(c, "subscriberId") ?? Str(Member(c), "subscriberId");
        var from = ParseDate(V(c, "fromDate")) ?? DateTime.MinValue;
        var to = ParseDate(V(c, "toDate"))?.AddDays(1) ?? DateTime.MaxValue;
        return J(Arr(_store.Seed["invoices"].AsArray()
            .Where(r => Same(Str(r, "subscriberId"), subscriberId) && Date(r, "createDate") >= from && Date(r, "createDate") <= to)
            .OrderByDescending(r => Date(r, "createDate")).Select(r => r.DeepClone())));
    }

    private static readonly (string Wire, string Member)[] _addressKeys =
        { ("addressLine1", "address1"), ("addressLine2", "address2"), ("city", "city"), ("state", "state"), ("zip", "zipCode") };

    private static IResult Address(JsonObject m)
    {
        var subscriber = Bool(m, "isSubscriber");
        var o = Pick(m, "subscriberId", "memberSuffix", "phone", "fax", "email");
        foreach (var (wire, key) in _addressKeys)
        {
            o[wire] = Str(m, key);
        }
        o["addressType"] = Str(m, "homeAddressType");
        o["changeNotAllowed"] = !subscriber;
        o["changeNotAllowedMessage"] = subscriber ? string.Empty : "Only the subscriber can change the address on this plan.";
        o["alreadyUpdated"] = false;
        o["alreadyUpdatedMessage"] = string.Empty;
        return J(o);
    }

    /// <summary>Saves the address on the subscriber and on the family members who shared the old address.</summary>
    private IResult SaveAddress(HttpContext c) => With(c, m =>
    {
        if (!Bool(m, "isSubscriber"))
        {
            return Results.Json(new { message = "Only the subscriber can change the address on this plan." }, statusCode: 400);
        }
        var old = Str(m, "address1");
        foreach (var x in _store.Family(Str(m, "subscriberId")).Where(x => x == m || Same(Str(x, "address1"), old)))
        {
            foreach (var (wire, key) in _addressKeys)
            {
                x[key] = V(c, wire);
            }
        }
        foreach (var key in new[] { "phone", "fax", "email" })
        {
            m[key] = V(c, key);
        }
        return J(true);
    });

    private JsonArray Preferences(JsonObject m) =>
        (JsonArray)(_store.Preferences.TryGetValue(Str(m, "memberNumber"), out var saved) ? saved : _store.Seed["communicationPreferences"]).DeepClone();

    /// <summary>Stores the selected option of each preference the body names (only options that belong to it).</summary>
    private IResult SavePreferences(HttpContext c) => With(c, m =>
    {
        var list = Preferences(m);
        foreach (var sent in Body(c)?["preferences"]?.AsArray() ?? new JsonArray())
        {
            var pref = list.FirstOrDefault(p => Str(p, "id") == Str(sent, "id"));
            var option = Str(sent, "selectedOptionId");
            if (pref != null && pref["options"].AsArray().Any(o => Str(o, "id") == option))
            {
                pref["selectedOptionId"] = long.Parse(option);
            }
        }
        _store.Preferences[Str(m, "memberNumber")] = list;
        return J(true);
    });

    private static JsonObject Authorization(JsonObject m) => new() { ["optIn"] = Bool(m, "healthRecordOptIn"), ["memberNumber"] = Str(m, "memberNumber") };

    private JsonArray Providers(Func<JsonNode, bool> filter) => Arr(_store.Seed["providers"].AsArray().Where(filter)
        .Select(p => Pick(p, "providerName", "groupName", "providerId", "bookCode", "groupId")));

    /// <summary>Records the change and sets the member's PCP (MP) or OB/GYN (MG); answers 1, or 0 for an unknown provider.</summary>
    private IResult ChangePcp(HttpContext c) => With(c, m =>
    {
        var providers = _store.Seed["providers"].AsArray();
        var provider = providers.FirstOrDefault(p => Same(Str(p, "providerId"), V(c, "newProviderId")))
            ?? providers.FirstOrDefault(p => Same(Str(p, "providerName"), V(c, "newProviderName")));
        if (provider == null)
        {
            return J(0);
        }
        m[Same(V(c, "memberPCPType"), "MG") ? "obgynName" : "pcpName"] = Str(provider, "providerName");
        Submitted("pcpChange", Body(c));
        return J(1);
    });

    private IResult Submitted(string kind, JsonNode body)
    {
        _store.Submissions.Add(new JsonObject { ["kind"] = kind, ["request"] = body?.DeepClone() });
        return J(true);
    }

    // ---- documents ----

    private static IResult Pdf(string title, IEnumerable<string> lines) =>
        Results.File(Documents.Pdf(title, lines.Prepend("Issued " + DateTime.Today.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture))), "application/pdf");

    private static IEnumerable<string> MemberLines(JsonObject m) => new[]
    {
        $"Member: {Str(m, "name")}", $"Member number: {Str(m, "memberNumber")}", $"Date of birth: {Short(m, "birthDate")}",
        $"Group: {Str(m, "groupName")} ({Str(m, "groupId")})", $"Plan: {Str(m, "planType")}", $"Effective date: {Short(m, "effectiveDate")}",
        $"Primary care provider: {Str(m, "pcpName")}",
    };

    /// <summary>The member, each product with its headline copay, and the medical copay table.</summary>
    private IEnumerable<string> Sbc(JsonObject m) => MemberLines(m).Concat(m["products"].AsArray().SelectMany(p =>
    {
        var id = Str(p, "productId");
        var entry = _store.Seed["productCatalog"].AsArray().FirstOrDefault(x => Same(Str(x, "productId"), id));
        return _store.ProductRows("medicalCopays", id)
            .SelectMany(g => g["copays"].AsArray().Select(i => $"  {Str(g, "servicingGroup")} - {Str(i, "name")}: {Str(i, "hmoPlanProvider")}"))
            .Prepend($"{Str(entry, "name") ?? id}: {Str(entry, "copayDecription")} {Str(entry, "copay")}");
    }));

    /// <summary>Front and back PNGs: colour from the member and group numbers, width from memberCk, bars from the numbers.</summary>
    private static IResult IdCard(JsonObject m)
    {
        if (Date(m, "effectiveDate") > DateTime.Today)
        {
            return NotFound("The ID card is not available before the coverage starts.");
        }
        var number = Str(m, "memberNumber");
        var hash = (number + Str(m, "groupId")).Aggregate(17, (h, ch) => h * 31 + ch);
        var colour = ((byte)(40 + (hash & 0x7F)), (byte)(60 + ((hash >> 7) & 0x7F)), (byte)(120 + ((hash >> 14) & 0x7F)));
        var light = ((byte)(colour.Item1 / 2 + 120), (byte)(colour.Item2 / 2 + 120), (byte)(colour.Item3 / 2 + 120));
        var width = 600 + (int)m["memberCk"] % 40;
        return J(new JsonObject
        {
            ["front"] = Convert.ToBase64String(Documents.Png(width, 380, colour, number)),
            ["back"] = Convert.ToBase64String(Documents.Png(width, 380, light, Str(m, "groupId") + Str(m, "mrn"))),
        });
    }

    private IResult Eob(string claimId)
    {
        var (r, m) = FindClaim(claimId);
        if (r != null && Short(r, "claimProcessedDate").Length == 0)
        {
            // The report of a claim not yet processed has no pages: an empty document.
            return Results.File(Array.Empty<byte>(), "application/pdf");
        }
        return r == null ? NotFound($"No claim {claimId}.") : Pdf("Explanation of Benefits", MemberLines(m).Concat(new[]
        {
            $"Claim: {Str(r, "claimId")} ({Str(r, "claimType")}), {Str(r, "claimStatus")}", $"Provider: {Str(r, "providerName")}",
            $"Service dates: {Short(r, "claimStartDate")} - {Short(r, "claimEndDate")}", $"Processed: {Short(r, "claimProcessedDate")}",
            $"Total charges: ${Str(r, "claimTotalCharges")}  Plan paid: ${Str(r, "paidAmount")}  You owe: ${Str(r, "memberResponsibility")}",
        }).Concat(r["lines"].AsArray().Select(l => $"  {Str(l, "procedureCode")} {Str(l, "proceducreDescription")}: charged ${Str(l, "consideredCharge")}, copay ${Str(l, "copayAmount") ?? "0"}")));
    }

    private IResult InvoicePdf(string invoiceNumber)
    {
        var r = _store.Seed["invoices"].AsArray().FirstOrDefault(i => Same(Str(i, "invoiceNumber"), invoiceNumber));
        if (r == null)
        {
            return NotFound($"No invoice {invoiceNumber}.");
        }
        var balance = (decimal)r["totalBilledAmount"] - (decimal)r["totalReceivedAmount"];
        return Pdf("Premium Invoice " + invoiceNumber, MemberLines(_store.Family(Str(r, "subscriberId")).First()).Concat(new[]
        {
            $"Invoice date: {Short(r, "createDate")}", $"Due date: {Short(r, "dueDate")}", $"Billed: ${Str(r, "totalBilledAmount")}",
            $"Received: ${Str(r, "totalReceivedAmount")}", $"Balance due: ${balance.ToString("0.00", CultureInfo.InvariantCulture)}",
        }));
    }

    // ---- referrals and health records ----

    /// <summary>Referrals of everyone under the subscriber id, within the submission dates when they can be read.</summary>
    private IResult Referrals(HttpContext c)
    {
        var subscriberId = Q(c, "patientSubscriberId", "subscriberId") ?? Str(Member(c), "subscriberId") ?? string.Empty;
        var from = ParseDate(Q(c, "referralSubmissionFromDate")) ?? DateTime.MinValue;
        var to = ParseDate(Q(c, "referralSubmissionToDate"))?.AddDays(1) ?? DateTime.MaxValue;
        return J(Arr(_store.Family(subscriberId).SelectMany(m => _store.Rows("referrals", m).Select(r =>
            {
                r["patientName"] = Str(m, "name");
                return r;
            }))
            .Where(r => Date(r, "referralSubmissionDate") >= from && Date(r, "referralSubmissionDate") <= to)
            .OrderByDescending(r => Date(r, "referralSubmissionDate"))));
    }

    /// <summary>The member's rows of a health-record list, newest first, at most <paramref name="take"/> when positive.</summary>
    private IResult Rows(JsonObject m, string list, string sortKey, int take = 0)
    {
        var rows = _store.Rows(list, m).OrderByDescending(r => sortKey == null ? DateTime.MinValue : Date(r, sortKey)).ToList();
        return J(Arr(take > 0 ? rows.Take(take) : rows));
    }

    private IResult TestResults(JsonObject m, int days) => J(Arr(_store.Rows("testResults", m)
        .Where(r => Date(r, "dttm") >= DateTime.Today.AddDays(-days)).OrderByDescending(r => Date(r, "dttm"))
        .Select(r => Pick(r, "id", "name", "dttm", "verificationStatus", "isScannedReuslt", "accessionNumber"))));

    private (JsonObject Result, JsonObject Member) FindResult(string key, string value)
    {
        var r = _store.Seed["testResults"].AsArray().FirstOrDefault(x => Same(Str(x, key), value))?.AsObject();
        return (r, r == null ? null : _store.Member(Str(r, "memberNumber")));
    }

    private IResult ResultItems(string id)
    {
        var (r, m) = FindResult("id", id);
        if (r == null)
        {
            return J(new JsonArray());
        }
        var detail = Pick(r, "accessionNumber");
        detail["activityHeaderId"] = r["id"].DeepClone();
        detail["panelName"] = Str(r, "name");
        detail["datePerformed"] = Str(r, "dttm");
        detail["orderNumber"] = Str(r, "accessionNumber");
        detail["mrn"] = Str(m, "mrn");
        detail["patientId"] = m["memberCk"].DeepClone();
        detail["patientName"] = Str(m, "name");
        detail["items"] = Arr(r["items"]?.AsArray().Select((i, n) =>
        {
            var item = (JsonObject)i.DeepClone();
            item["resultId"] = r["id"].DeepClone();
            item["status"] = Str(r, "verificationStatus");
            item["displayOrder"] = n + 1;
            return item;
        }) ?? Enumerable.Empty<JsonObject>());
        return J(new JsonArray(detail));
    }

    /// <summary>A scanned result as a FileModel whose fileContent is a PDF made from the result and its patient.</summary>
    private IResult ScannedDocument(string accessionNumber)
    {
        var (r, m) = FindResult("accessionNumber", accessionNumber);
        if (r == null)
        {
            return NotFound($"No document {accessionNumber}.");
        }
        var pdf = Documents.Pdf(Str(r, "name"), new[]
        {
            $"Patient: {Str(m, "name")} (MRN {Str(m, "mrn")})", $"Date: {Short(r, "dttm")}", $"Accession: {accessionNumber}", $"Status: {Str(r, "verificationStatus")}",
        }.Concat(r["items"]?.AsArray().Select(i => $"{Str(i, "testName")}: {Str(i, "result")} (reference {Str(i, "referenceRange")})") ?? Enumerable.Empty<string>()));
        return J(new JsonObject { ["fileContent"] = Convert.ToBase64String(pdf), ["fileName"] = accessionNumber + ".pdf", ["fullPath"] = null });
    }
}
