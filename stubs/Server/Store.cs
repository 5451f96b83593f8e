// Stand-in (a small working replacement) of the web back ends the code talks to: the state, kept as JSON
// files in the data folder (accounts, sessions, stored projects and configurations).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text.Json;

namespace BackEnd
{
    public class Account
    {
        public string Email { get; set; }
        public string Salt { get; set; }
        public string Hash { get; set; }
        public DateTime Created { get; set; }
    }

    public class Session
    {
        public string Id { get; set; }
        public string Email { get; set; }
        public DateTime Created { get; set; }
    }

    // A stored project (/edit/op.php) or configuration (/api/op.php) of a group.
    public class GroupEntry
    {
        public string Group { get; set; }
        public string Name { get; set; }
        public string Owner { get; set; }
        public string Data { get; set; }
        public DateTime Saved { get; set; }
    }

    // A configuration saved through /service/api.php.
    public class HouseConfig
    {
        public int Id { get; set; }
        public string Owner { get; set; }
        public int HouseId { get; set; }
        public string Title { get; set; }
        public string Config { get; set; }
        public string Summary { get; set; }
        public string SummaryOrder { get; set; }
        public DateTime Created { get; set; }
        public DateTime Updated { get; set; }
    }

    public class Store
    {
        public const int MinPasswordLength = 6;

        readonly string dir;
        public List<Account> Accounts;
        public List<Session> Sessions;
        public List<GroupEntry> Projects;       // /edit/op.php
        public List<GroupEntry> Configs;        // /api/op.php
        public List<HouseConfig> HouseConfigs;  // /service/api.php

        static readonly JsonSerializerOptions json = new JsonSerializerOptions { WriteIndented = true };

        public Store(string dataDir)
        {
            dir = dataDir;
            Accounts = Load<Account>("accounts.json");
            Sessions = Load<Session>("sessions.json");
            Projects = Load<GroupEntry>("projects.json");
            Configs = Load<GroupEntry>("configs.json");
            HouseConfigs = Load<HouseConfig>("service-configs.json");
        }

        List<T> Load<T>(string file)
        {
            string path = Path.Combine(dir, file);
            if (!File.Exists(path)) return new List<T>();
            return JsonSerializer.Deserialize<List<T>>(File.ReadAllText(path)) ?? new List<T>();
        }

        void Write<T>(string file, List<T> list)
        {
            string path = Path.Combine(dir, file);
            File.WriteAllText(path + ".tmp", JsonSerializer.Serialize(list, json));
            File.Move(path + ".tmp", path, true);
        }

        public void SaveAccounts() { Write("accounts.json", Accounts); }
        public void SaveSessions() { Write("sessions.json", Sessions); }
        public void SaveProjects() { Write("projects.json", Projects); }
        public void SaveConfigs() { Write("configs.json", Configs); }
        public void SaveHouseConfigs() { Write("service-configs.json", HouseConfigs); }

        // ---- accounts

        public Account FindAccount(string email)
        {
            return Accounts.Find(a => string.Equals(a.Email, email.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        public static bool IsEmail(string email)
        {
            email = email.Trim();
            int at = email.IndexOf('@');
            return at > 0 && at == email.LastIndexOf('@') && email.IndexOf('.', at) > at + 1
                && !email.EndsWith(".") && email.IndexOfAny(new[] { ' ', '<', '>', '"', ',', ':', ';' }) < 0;
        }

        public Account AddAccount(string email, string pass)
        {
            var a = new Account { Email = email.Trim(), Created = DateTime.UtcNow };
            SetPassword(a, pass);
            Accounts.Add(a);
            SaveAccounts();
            return a;
        }

        public void SetPassword(Account a, string pass)
        {
            byte[] salt = RandomNumberGenerator.GetBytes(16);
            a.Salt = Convert.ToBase64String(salt);
            a.Hash = Convert.ToBase64String(Hash(pass, salt));
        }

        public Account CheckLogin(string email, string pass)
        {
            Account a = FindAccount(email);
            if (a == null) return null;
            byte[] hash = Hash(pass, Convert.FromBase64String(a.Salt));
            return CryptographicOperations.FixedTimeEquals(hash, Convert.FromBase64String(a.Hash)) ? a : null;
        }

        static byte[] Hash(string pass, byte[] salt)
        {
            return Rfc2898DeriveBytes.Pbkdf2(pass, salt, 10000, HashAlgorithmName.SHA256, 32);
        }

        // ---- sessions

        public Session NewSession(Account a)
        {
            var s = new Session { Id = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant(), Email = a.Email, Created = DateTime.UtcNow };
            Sessions.Add(s);
            SaveSessions();
            return s;
        }

        // The account e-mail of a session id, or null.
        public string SessionUser(string sid)
        {
            if (string.IsNullOrEmpty(sid)) return null;
            Session s = Sessions.Find(x => x.Id == sid);
            return s == null ? null : s.Email;
        }

        public bool EndSession(string sid)
        {
            int n = Sessions.RemoveAll(x => x.Id == sid);
            if (n > 0) SaveSessions();
            return n > 0;
        }
    }
}
