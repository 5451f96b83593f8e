// Stand-in (a small working replacement) of the web back ends the code talks to: the scripts' work, in
// the code's own fields and reply texts (Online.cs, QuasatroDbConnectorBehaviour.cs,
// SylevikDbConnectorBehaviour.cs, DatabaseManager.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace BackEnd
{
    static class Endpoints
    {
        static readonly string[] BadChars = { "<", ">", "&", "\"", "'", "%", "$" };

        // ---- /edit/op.php: accounts and projects (Online), catalogue (DatabaseManager)

        public static Reply ProjectsOp(BackEndServer s, Request r)
        {
            switch (r["prm"])
            {
                case "reg": return Register(s.Store, r);
                case "log": return Login(s.Store, r);
                case "get": return List(s.Store.Projects, s.Store, r, true);
                case "add": case "upd": case "del": return WriteProject(s.Store, r);
                case "reset_pass": return ResetPassword(s.Store, r);
                case "producers_get": return Reply.Xml(s.Catalogue.Producers());
                case "collections_get": return Reply.Xml(s.Catalogue.Collections(r["producer_short_name"]));
                case "prices_get": return Reply.Xml(s.Catalogue.Prices(r["producer_short_name"], r.Host));
                default: return Reply.Text("ERR_UNKNOWN_PRM", 400);
            }
        }

        // ---- /api/op.php: accounts and configurations per group (QuasatroDbConnectorBehaviour)

        public static Reply ConfigsOp(BackEndServer s, Request r)
        {
            switch (r["prm"])
            {
                case "reg": return Register(s.Store, r);
                case "log": return Login(s.Store, r);
                case "get": return List(s.Store.Configs, s.Store, r, false);
                case "add": case "upd": return WriteConfig(s.Store, r);
                default: return Reply.Text("ERR_UNKNOWN_PRM", 400);
            }
        }

        static Reply Register(Store st, Request r)
        {
            string email = r["email"].Trim(), pass = r["pass"];
            if (!Store.IsEmail(email)) return Reply.Text("ERR_INVALID_EMAIL");
            if (st.FindAccount(email) != null) return Reply.Text("ERR_USER_EXIST");
            if (pass.Length < Store.MinPasswordLength) return Reply.Text("ERR_PASS_TOO_SHORT");
            st.AddAccount(email, pass);
            return Reply.Text("OK_USER_REGISTERED");
        }

        // "OK:<session id>", the id being sent back as the field sid.
        static Reply Login(Store st, Request r)
        {
            Account a = st.CheckLogin(r["email"], r["pass"]);
            if (a == null) return Reply.Text("ERR_INVALID_LOGIN");
            return Reply.Text("OK:" + st.NewSession(a).Id);
        }

        static Reply ResetPassword(Store st, Request r)
        {
            Account a = st.FindAccount(r["email"]);
            if (a == null) return Reply.Text("ERR_INVALID_LOGIN");
            if (r["new_pass"].Length < Store.MinPasswordLength) return Reply.Text("ERR_PASS_TOO_SHORT");
            st.SetPassword(a, r["new_pass"]);
            st.SaveAccounts();
            return Reply.Text("OK");
        }

        // <configs><config config_name="…">data</config>…</configs>: with sid "all" (only where
        // allowAll) every entry of the group, else the session user's; an unknown session has none.
        static Reply List(List<GroupEntry> entries, Store st, Request r, bool allowAll)
        {
            string group = r["group_name"], sid = r["sid"];
            bool all = allowAll && sid == "all";
            string user = all ? null : st.SessionUser(sid);
            IEnumerable<GroupEntry> found = entries.Where(e => e.Group == group && (all || (user != null && Same(e.Owner, user))));
            if (!allowAll) found = found.OrderByDescending(e => e.Saved);    // newest first, as the panel lists them
            var list = new XElement("configs");
            foreach (GroupEntry e in found) list.Add(new XElement("config", new XAttribute("config_name", e.Name), e.Data));
            return Reply.Xml("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" + list.ToString(SaveOptions.DisableFormatting));
        }

        static bool Same(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }

        static bool ValidName(string name)
        {
            return name.Trim().Length > 0 && !BadChars.Any(name.Contains);
        }

        // Names are one per group (compared as Online does, ignoring case). add makes a new one; upd
        // overwrites the user's own or a PublicEditable one (or makes it when there is none); del
        // removes the user's own. Online compares the error replies with their trailing spaces.
        static Reply WriteProject(Store st, Request r)
        {
            string prm = r["prm"], group = r["group_name"], name = r["config_name"];
            string user = st.SessionUser(r["sid"]);
            const string badGroup = "ERR_INVALID_GROUP_NAME ", badName = "ERR_INVALID_CONFIG_NAME  ";
            if (user == null) return Reply.Text("ERR_NOT_LOGGED_IN");
            if (group.Trim().Length == 0) return Reply.Text(badGroup);
            if (!ValidName(name)) return Reply.Text(badName);

            GroupEntry e = st.Projects.Find(x => x.Group == group && Same(x.Name, name));
            if (prm == "del")
            {
                if (e == null || !Same(e.Owner, user)) return Reply.Text(badName);
                st.Projects.Remove(e);
            }
            else if (e == null)
            {
                st.Projects.Add(new GroupEntry { Group = group, Name = name, Owner = user, Data = r["user_data"], Saved = DateTime.UtcNow });
            }
            else
            {
                if (prm == "add") return Reply.Text(badName);
                if (!Same(e.Owner, user) && ModeOf(e.Data) != "PublicEditable") return Reply.Text(badName);
                e.Data = r["user_data"];
                e.Saved = DateTime.UtcNow;
            }
            st.SaveProjects();
            return Reply.Text("OK");
        }

        // The access mode as OnlineProjectData reads it: the first mode name found, in declaration order.
        static string ModeOf(string data)
        {
            foreach (string m in new[] { "Private", "PublicEditable", "Public" })
                if (data.Contains(m)) return m;
            return "Private";
        }

        // Names are one per group and user: add makes a new one, upd overwrites an existing one.
        static Reply WriteConfig(Store st, Request r)
        {
            string group = r["group_name"], name = r["config_name"];
            string user = st.SessionUser(r["sid"]);
            if (user == null) return Reply.Text("ERR_USER_NOT_LOGGED");
            if (group.Trim().Length == 0) return Reply.Text("ERR_INVALID_GROUP_NAME");
            if (!ValidName(name)) return Reply.Text("ERR_INVALID_CONFIG_NAME");

            GroupEntry e = st.Configs.Find(x => x.Group == group && x.Name == name && Same(x.Owner, user));
            if (r["prm"] == "add")
            {
                if (e != null) return Reply.Text("ERR_INVALID_CONFIG_NAME");
                st.Configs.Add(new GroupEntry { Group = group, Name = name, Owner = user, Data = r["user_data"], Saved = DateTime.UtcNow });
            }
            else
            {
                if (e == null) return Reply.Text("ERR_INVALID_CONFIG_NAME");
                e.Data = r["user_data"];
                e.Saved = DateTime.UtcNow;
            }
            st.SaveConfigs();
            return Reply.Text("OK");
        }

        // ---- /edit/send_email.php: the reset mail with the security key, appended to outbox.txt

        public static Reply SendMail(BackEndServer s, Request r)
        {
            string mail = r["mail"].Trim(), key = r["sec_key"].Trim();
            if (!Store.IsEmail(mail)) return Reply.Text("ERR_INVALID_EMAIL");
            if (key.Length == 0) return Reply.Text("ERR_NO_SEC_KEY");
            var m = new StringBuilder();
            m.Append("Date: ").Append(DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)).Append(" UTC\n");
            m.Append("To: ").Append(mail).Append('\n');
            m.Append("Subject: Password reset\n\n");
            m.Append("Your security key: ").Append(key).Append('\n');
            m.Append("Enter it in the planner, with your new password, to change the password.\n");
            m.Append("-----\n");
            File.AppendAllText(Path.Combine(s.DataDir, "outbox.txt"), m.ToString());
            return Reply.Text("Message sent!");
        }

        // ---- /service/api.php: JSON, the session in the PHPSESSID cookie (SylevikDbConnectorBehaviour)
        //
        // The code's parser splits on ',' and ':' without unescaping, so replies are flat, and
        // get-config puts the record in a nested "config" object whose first field is "id", with
        // dt_create (the only value holding ':') last.

        const string Cookie = "PHPSESSID";

        public static Reply ServiceApi(BackEndServer s, Request r)
        {
            Store st = s.Store;
            string sid;
            r.Cookies.TryGetValue(Cookie, out sid);
            string user = st.SessionUser(sid);

            switch (r["act"])
            {
                case "login":
                {
                    Account a = st.CheckLogin(r["email"], r["password"]);
                    if (a == null) return Fail("ERR_INVALID_LOGIN");
                    if (user != null) st.EndSession(sid);
                    Reply ok = Reply.Json("{\"success\":true,\"userName\":" + Q(a.Email) + "}");
                    ok.SetCookies.Add(Cookie + "=" + st.NewSession(a).Id + "; path=/; HttpOnly");
                    return ok;
                }
                case "is-logged":
                    return user == null ? Fail("ERR_USER_NOT_LOGGED") : Reply.Json("{\"success\":true,\"userName\":" + Q(user) + "}");
                case "logout":
                {
                    if (user == null) return Fail("ERR_USER_NOT_LOGGED");
                    st.EndSession(sid);
                    Reply ok = Reply.Json("{\"success\":true}");
                    ok.SetCookies.Add(Cookie + "=deleted; path=/; expires=Thu, 01 Jan 1970 00:00:00 GMT");
                    return ok;
                }
                case "save-config":
                {
                    if (user == null) return Fail("ERR_USER_NOT_LOGGED");
                    int id, house;
                    int.TryParse(r["id"], out id);
                    int.TryParse(r["id_house"], out house);
                    if (r["config"].Trim().Length == 0) return Fail("ERR_CONF_SAVE");
                    HouseConfig c = id > 0 ? st.HouseConfigs.Find(x => x.Id == id) : null;
                    if (c != null && !Same(c.Owner, user)) return Fail("ERR_CONF_SAVE");
                    if (c == null)
                    {
                        c = new HouseConfig { Id = st.HouseConfigs.Count == 0 ? 1 : st.HouseConfigs.Max(x => x.Id) + 1, Owner = user, Created = DateTime.UtcNow };
                        st.HouseConfigs.Add(c);
                    }
                    c.HouseId = house;
                    c.Title = r["title"];
                    c.Config = r["config"];
                    c.Summary = r["summary"];
                    c.SummaryOrder = r["summary_order"];
                    c.Updated = DateTime.UtcNow;
                    st.SaveHouseConfigs();
                    return Reply.Json("{\"success\":true,\"id\":" + c.Id + "}");
                }
                case "get-config":
                {
                    if (user == null) return Fail("ERR_USER_NOT_LOGGED");
                    int id;
                    int.TryParse(r["id"], out id);
                    HouseConfig c = st.HouseConfigs.Find(x => x.Id == id);
                    if (c == null || !Same(c.Owner, user)) return Fail("ERR_CONF_LOAD");
                    return Reply.Json("{\"success\":true,\"config\":{\"id\":" + Q(c.Id.ToString()) + ",\"id_house\":" + Q(c.HouseId.ToString())
                        + ",\"title\":" + Q(c.Title) + ",\"config\":" + Q(c.Config)
                        + ",\"dt_create\":" + Q(c.Created.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)) + "}}");
                }
                default:
                    return Reply.Json("{\"success\":false,\"err_msg\":\"ERR_UNKNOWN_ACT\"}", 400);
            }
        }

        static Reply Fail(string msg)
        {
            return Reply.Json("{\"success\":false,\"err_msg\":" + Q(msg) + "}");
        }

        // A JSON string; only '"' and '\' are escaped (the code's parser unescapes nothing).
        static string Q(string v)
        {
            return "\"" + (v ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }
    }
}
