// Part of the game server stand-in: the match. Plain rules: the lobbies' players filled up with idle fighters, two
// teams, a party on one; positions kept from msPk/msSp; attacks, dashes and skills confirmed to everyone; an attack hits the enemies
// within its distance and radius from the data files; deaths, scores, respawns, power-ups, a buff or debuff now and
// then, room chat; the match ends after its duration with each team's result.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace GameServer
{
    public partial class Server
    {
        // Match settings.
        // (MatchSize, the number of fighters, is matchmaking's setting: Social.cs)
        public float MatchSeconds = 180, RespawnSeconds = 3, InvulSeconds = 3, PowerUpSeconds = 10, BuffSeconds = 15, BuffMs = 3000;
        public int KillScore = 100, PointScore = 50, MaxPowerUps = 3, ChargePerHit = 10;
        public readonly float[] SpawnX = { -3, 21 };
        const float SlotGap = 12, PickRange = 5, StepTime = 0.02f;

        public readonly List<Match> Matches = new List<Match>();
        int nextMatch = 1;

        public class Fighter
        {
            public string Id, Name;
            public Session Session;
            public Account Account;
            public int Team, Slot, Robo, Skin, Weapon, WeaponSkin, Pet = -1, PetSkin, Emoji;
            public string[] Colors = { "1;1;1", "1;1;1", "1;1;1" };
            public float X, Z, Rot, Hp, MaxHp, SyncX, SyncZ;
            public bool HasDir;
            public int Score, Kills, Deaths, LastPacket = -1, SyncPacket = -1, Stamina, MaxStamina, Proj, Bullets = 1;
            public long StaminaAt, InvulUntil, SyncAt, UpgradeAt, ChargeAt;
            public float Charge;  // the fighter's skill charge in percent
            public XElement RoboData, WeaponData;
            public bool Alive => Hp > 0;
        }

        public class Match
        {
            public string Id;
            public readonly List<Fighter> Fighters = new List<Fighter>();
            public readonly Dictionary<int, (int type, float x, float z)> PowerUps = new Dictionary<int, (int, float, float)>();
            public readonly List<(long at, Action act)> Timers = new List<(long, Action)>();
            public long EndsAt, NextPowerUp, NextBuff;
            public int NextPu, Turn;
            public readonly Random Rng = new Random(1);
        }

        partial void RegisterBattle()
        {
            On("msR", (s, p) => Act(s, (m, f) => { f.LastPacket = f.SyncPacket = -1; Send(s, "msRd", ""); }));
            On("msPk", (s, p) => Act(s, (m, f) => MovePacket(m, f, p)));
            On("msSp", (s, p) => Act(s, (m, f) => SyncPosition(m, f, p)));
            On("roboDirAtk", (s, p) => Act(s, (m, f) => Attack(m, f, Fl(p, 0), I(p, 1), Fl(p, 2), I(p, 3), true)));
            On("robocharskill", (s, p) => Act(s, (m, f) => Attack(m, f, Fl(p, 0), I(p, 1), Fl(p, 2), 1, false)));
            On("playerDash", (s, p) => Act(s, (m, f) => Dash(m, f)));
            On("roomchat", (s, p) => Act(s, (m, f) =>
                Broadcast(m, "roomchat", J(m.Id, 0, f.Name, F(p, 0), f.Id, f.Team))));
            onEnterMenu.Add(s => Act(s, (m, f) => Leave(m, f)));
            onLeave.Add(s => Act(s, (m, f) => Leave(m, f)));
            onTick.Add(BattleTick);
        }

        /// <summary>Starts a match for a logged-in player alone (for tests; matchmaking calls StartMatch).</summary>
        public Match StartMatchFor(string userId)
        {
            lock (gate)
            {
                StartMatch(new List<List<Session>> { new List<Session> { SessionOf(userId) } });
                return Matches.Last();
            }
        }

        /// <summary>One fighter hits another for the damage given (for tests: idle fighters never attack).</summary>
        public void Strike(Match m, string byId, string targetId, float damage)
        {
            lock (gate)
                Damage(m, m.Fighters.First(f => f.Id == byId), m.Fighters.First(f => f.Id == targetId), damage, 0, null, 0);
        }

        public Match MatchOf(string userId) => Matches.FirstOrDefault(m => m.Fighters.Any(f => f.Account?.Id == userId));

        partial void StartMatch(List<List<Session>> parties)
        {
            var m = new Match { Id = "room" + nextMatch++ };
            var robos = Catalog.Items("robo");
            var weapons = Catalog.Items("weapon");
            // a party plays on one team, the larger parties first, each on the team with fewer players
            var teams = new[] { new List<Session>(), new List<Session>() };
            foreach (var party in parties.OrderByDescending(p => p.Count))
                teams[teams[0].Count <= teams[1].Count ? 0 : 1].AddRange(party);
            // the fighters alternate teams: team 0's players take the even places, team 1's the odd ones
            for (int i = 0; i < Math.Max(MatchSize, Math.Max(2 * teams[0].Count - 1, 2 * teams[1].Count)); i++)
            {
                var f = new Fighter { Id = "p" + (i + 1), Team = i % 2, Slot = i / 2 };
                if (f.Slot < teams[f.Team].Count)
                {
                    var a = teams[f.Team][f.Slot].Account;
                    f.Session = teams[f.Team][f.Slot];
                    f.Account = a;
                    f.Name = a.Name;
                    f.Robo = a.Character;
                    f.Weapon = a.Weapon;
                    f.Pet = a.Pet;
                    f.Emoji = a.Emoji;
                    f.Skin = Account.Get(a.Robos, a.Character).EquippedSkin;
                    f.WeaponSkin = Account.Get(a.Weapons, a.Weapon).EquippedSkin;
                    f.PetSkin = a.Pet < 0 ? 0 : Account.Get(a.Pets, a.Pet).EquippedSkin;
                    if (a.Robos[a.Character].Skins.TryGetValue(f.Skin, out var colors) && colors.Length == 3)
                        f.Colors = colors.Select(c => c == "default" ? "1;1;1" : c).ToArray();
                    a.Status = 1;
                    a.UnfinishedMatch = true;
                }
                else
                {
                    // an idle fighter: the catalogues' items in turn
                    f.Name = "Ninja " + (i + 1);
                    f.Robo = i % robos.Count;
                    f.Weapon = i % weapons.Count;
                    f.Pet = i % (Catalog.Count("pet") + 1) - 1;
                }
                f.RoboData = robos[f.Robo];
                f.WeaponData = weapons[f.Weapon];
                f.MaxHp = f.Hp = Val(f.RoboData, "HP");
                f.MaxStamina = f.Stamina = (int)Val(f.RoboData, "stamina");
                Spawn(f);
                f.ChargeAt = Now;
                m.Fighters.Add(f);
            }
            m.EndsAt = Now + (long)(MatchSeconds * 1000);
            m.NextPowerUp = Now + (long)(PowerUpSeconds * 1000);
            m.NextBuff = Now + (long)(BuffSeconds * 1000);
            Matches.Add(m);
            foreach (var f in Humans(m))
            {
                SendT(f.Session, "matchfound", J(m.Id, f.Id));
                foreach (var o in m.Fighters)
                    SendT(f.Session, "playerjoin", J(o.Id, o.Account?.Id ?? "", o.Name, o.Team, o.Robo, o.Skin, o.Weapon, o.WeaponSkin, o.Pet, o.PetSkin,
                        o.Colors[0], o.Colors[1], o.Colors[2], o.X, o.Z, o.Rot, o.Hp, o.Emoji, o.Score, o.Kills, o.Deaths));
                SendT(f.Session, "matchbegin", J(MatchSeconds));
            }
        }

        void Spawn(Fighter f)
        {
            f.X = f.SyncX = SpawnX[f.Team];
            f.Z = f.SyncZ = f.Slot * SlotGap;
            f.Rot = f.Team == 0 ? 90 : 270;
            f.HasDir = false;
            f.Hp = f.MaxHp;
            f.SyncAt = Now;
            f.InvulUntil = Now + (long)(InvulSeconds * 1000);
        }

        IEnumerable<Fighter> Humans(Match m) => m.Fighters.Where(f => f.Session != null);

        void Broadcast(Match m, string ev, string payload)
        {
            foreach (var f in Humans(m))
                SendT(f.Session, ev, payload);
        }

        /// <summary>A battle message with the server time as its third field (the round timer's clock).</summary>
        void SendT(Session s, string ev, string payload) { Send(s, ev, payload + "::" + Now); }

        void Act(Session s, Action<Match, Fighter> act)
        {
            foreach (var m in Matches)
                foreach (var f in m.Fighters)
                    if (f.Session == s)
                    {
                        act(m, f);
                        return;
                    }
        }

        static float Fl(string p, int i) { float.TryParse(F(p, i), NumberStyles.Float, CultureInfo.InvariantCulture, out float v); return v; }

        static float Val(XElement e, string name) => e?.Element(name) == null ? 0 : float.Parse(e.Element(name).Value, CultureInfo.InvariantCulture);

        float Speed(Fighter f) => Val(f.RoboData, "speed") * Settings.Vars.MovementSpd;

        /// <summary>msPk: rot, speed multiplier, packet index: ten steps that way; lost indexes are asked for again.</summary>
        void MovePacket(Match m, Fighter f, string p)
        {
            int idx = I(p, 2);
            for (int k = f.LastPacket + 1; k < idx; k++)
                Send(f.Session, "msRp", k.ToString());
            f.LastPacket = Math.Max(f.LastPacket, idx);
            if (!f.Alive) return;
            f.Rot = 90 - Fl(p, 0) * 180 / MathF.PI;
            f.HasDir = true;
            // a walker sends a packet every ten steps (0.2 s) and walks it, his stop with speed 0: each is relayed (the
            // others walk it ten steps) and walked here unless a sync naming it already put him there
            float rot = Fl(p, 0);
            if (idx > f.SyncPacket)
                Move(f, MathF.Cos(rot), MathF.Sin(rot), Speed(f) * StepTime * Fl(p, 1) * 10);
            foreach (var o in Humans(m).Where(o => o != f))
                SendT(o.Session, "mv", J(f.Id, F(p, 0), F(p, 1)));
        }

        void Move(Fighter f, float dx, float dz, float length)
        {
            var v = Settings.Vars;
            f.X = Math.Clamp(f.X + dx * length, -v.MaxBorderX, v.MaxBorderX);
            f.Z = Math.Clamp(f.Z + dz * length, -v.MaxBorderZ, v.MaxBorderZ);
        }

        /// <summary>
        /// msSp: x, z, last packet: taken when the fighter could have got there since the last sync (a second at least), else
        /// corrected; relayed only when he has sent no packet since the last one taken (SyncPacket), when the others have
        /// walked his moves too (a sync relayed while moves are still queued for them would have them walk those again).
        /// </summary>
        void SyncPosition(Match m, Fighter f, string p)
        {
            float x = Fl(p, 0), z = Fl(p, 1);
            float reach = Speed(f) * Settings.Vars.SpeedPUMultiplier * Math.Max(Now - f.SyncAt, 1000) / 1000f + 30 * Settings.Vars.MovementSpd + 6; // a sync comes at most once a second
            bool ok = f.Alive && MathF.Sqrt((x - f.SyncX) * (x - f.SyncX) + (z - f.SyncZ) * (z - f.SyncZ)) <= reach;
            if (ok)
            {
                if (I(p, 2) == f.SyncPacket)
                    foreach (var o in Humans(m).Where(o => o != f))
                        SendT(o.Session, "mvsync", J(f.Id, x, z));
                f.X = f.SyncX = x;
                f.Z = f.SyncZ = z;
                f.SyncAt = Now;
                f.SyncPacket = I(p, 2);
            }
            Send(f.Session, "msSd", J(f.X, f.Z, ok ? 1 : 0));
            PickUp(m, f);
        }

        /// <summary>Stamina regenerates one point per 0.2 s, as the game shows it.</summary>
        bool Spend(Fighter f, int cost)
        {
            f.Stamina = (int)Math.Min(f.Stamina + (Now - f.StaminaAt) / 200, f.MaxStamina);
            f.StaminaAt = Now;
            if (f.Stamina < cost) return false;
            f.Stamina -= cost;
            return true;
        }

        /// <summary>The skill charge (percent) fills one a second, as the game shows it.</summary>
        float ChargeOf(Fighter f)
        {
            f.Charge = Math.Min(f.Charge + (Now - f.ChargeAt) / 1000f, 100);
            f.ChargeAt = Now;
            return f.Charge;
        }

        /// <summary>The data of attack slot 0 (weapon), 1 (fighter's skill) or 2 (weapon's skill).</summary>
        static XElement SlotData(Fighter f, int index) => index == 0 ? f.WeaponData : index == 1 ? f.RoboData.Element("activeskill") : f.WeaponData.Element("activeskill");

        void Attack(Match m, Fighter f, float angle, int setDir, float mag, int index, bool confirm)
        {
            if (!f.Alive || index < 0 || index > 2) return;
            var data = SlotData(f, index);
            int cost = index == 1 ? 0 : (int)Val(data, "cost");
            if (!Spend(f, cost)) return;
            string type = data.Element("type")?.Value ?? "";
            // one projectile straight on, the others of a spread or a split shuriken alternately 0.2 rad to each side
            int shots = !confirm ? 1 : data.Element("subtype")?.Value == "spread" ? (int)Val(data, "atkAmount") : index == 0 && type == "shuriken" ? f.Bullets : 1;
            var angles = Enumerable.Range(0, Math.Max(shots, 1)).Select(k => angle + (k % 2 == 1 ? 1 : -1) * ((k + 1) / 2) * 0.2f).ToList();
            if (!confirm)
            {
                f.Charge = 0;
                f.ChargeAt = Now;
                Broadcast(m, "charskill", J(f.Id, angle, setDir, f.X, f.Z));
            }
            else
            {
                Broadcast(m, "atk", J(f.Id, angle, setDir, mag, index, f.X, f.Z, f.Stamina));
                foreach (float a in angles.Skip(1))
                    Broadcast(m, "multishoot", J(f.Id, f.X, f.Z, a, mag));
            }
            float dist = Val(data, "distance"), radius = Val(data, "radius") * (index == 0 && f.Proj == 1 ? 2 : 1);
            float damage = Val(data, index == 0 ? "attack" : "damage");
            float dx = MathF.Cos(angle), dz = MathF.Sin(angle);
            float reachMag = mag > 0 ? Math.Min(mag, 1) : 1;
            foreach (var t in m.Fighters.Where(t => t.Team != f.Team && t.Alive && Now >= t.InvulUntil).ToList())
            {
                float rx = t.X - f.X, rz = t.Z - f.Z, body = Val(t.RoboData, "collider");
                bool hit;
                if (index == 0 && type == "melee")
                {
                    float d = MathF.Sqrt(rx * rx + rz * rz);
                    hit = d <= dist + body && (d == 0 || MathF.Acos(Math.Clamp((rx * dx + rz * dz) / d, -1, 1)) * 180 / MathF.PI <= radius / 2);
                }
                else if (type == "bomb" || type == "jumpattack")
                {
                    float cx = dx * dist * reachMag - rx, cz = dz * dist * reachMag - rz;
                    hit = MathF.Sqrt(cx * cx + cz * cz) <= radius + body;
                }
                else if (type == "area")
                    hit = MathF.Sqrt(rx * rx + rz * rz) <= radius + body;
                else
                {
                    float len = dist * (type == "dashattack" ? reachMag : 1);
                    hit = type != "areaheal" && angles.Any(a =>
                    {
                        float along = Math.Clamp(rx * MathF.Cos(a) + rz * MathF.Sin(a), 0, len);
                        float px = rx - MathF.Cos(a) * along, pz = rz - MathF.Sin(a) * along;
                        return MathF.Sqrt(px * px + pz * pz) <= radius + body;
                    });
                }
                if (hit)
                    Damage(m, f, t, damage, index == 0 ? (int)Enum.Parse<WeaponKind>(type) : 0, data.Element("nbuff"), index == 1 ? 0 : ChargePerHit);
            }
        }

        enum WeaponKind { shuriken, melee, bomb, special }

        enum DebuffKind { none, stun, slow, poison, burn }

        /// <summary>A hit: the target's hp, and the attacker's skill charge with what the hit earned.</summary>
        void Damage(Match m, Fighter by, Fighter t, float damage, int weaponType, XElement nbuff, float earned)
        {
            t.Hp = Math.Max(0, t.Hp - damage);
            by.Charge = Math.Min(ChargeOf(by) + earned, 100);
            Broadcast(m, "hp", J(t.Id, t.Hp, weaponType, by.Id, by.Charge));
            if (t.Alive)
            {
                if (nbuff != null && Enum.TryParse<DebuffKind>(nbuff.Attribute("type")?.Value, out var kind))
                    Broadcast(m, "debuff", J(t.Id, (int)kind, Val(nbuff, "duration"), kind == DebuffKind.slow ? Settings.Vars.SpeedNormalMultiplier / 2 : 0));
                return;
            }
            t.Deaths++;
            by.Kills++;
            by.Score += KillScore;
            Broadcast(m, "dead", J(t.Id, by.Id, t.Deaths, by.Score, by.Kills));
            m.Timers.Add((Now + (long)(RespawnSeconds * 1000), () =>
            {
                Spawn(t);
                Broadcast(m, "respawn", J(t.Id, t.X, t.Z, t.Rot, t.Hp));
            }));
        }

        void Dash(Match m, Fighter f)
        {
            if (!f.Alive || !Spend(f, 30)) return;
            float dx = 0, dz = 0;
            if (f.HasDir)
            {
                dx = MathF.Round(MathF.Sin(f.Rot * MathF.PI / 180), 3);
                dz = MathF.Round(MathF.Cos(f.Rot * MathF.PI / 180), 3);
            }
            Move(f, dx, dz, 30 * Settings.Vars.MovementSpd);
            Broadcast(m, "dash", J(f.Id, dx, dz, f.Stamina));
        }

        /// <summary>A player back in the menu (or gone) leaves the match; it ends when no player is left.</summary>
        void Leave(Match m, Fighter f)
        {
            m.Fighters.Remove(f);
            if (f.Account != null)
                f.Account.UnfinishedMatch = false;
            Broadcast(m, "playerleft", f.Id);
            if (!Humans(m).Any())
                Matches.Remove(m);
        }

        void BattleTick()
        {
            foreach (var m in Matches.ToList())
            {
                foreach (var t in m.Timers.Where(t => t.at <= Now).ToList())
                {
                    m.Timers.Remove(t);
                    t.act();
                }
                if (Now >= m.NextPowerUp)
                {
                    m.NextPowerUp = Now + (long)(PowerUpSeconds * 1000);
                    if (m.PowerUps.Count < MaxPowerUps)
                    {
                        var v = Settings.Vars;
                        var pu = (m.NextPu % 5, (float)Math.Round(m.Rng.NextDouble() * v.MaxBorderX - v.MaxBorderX / 2, 1), (float)Math.Round(m.Rng.NextDouble() * v.MaxBorderZ - v.MaxBorderZ / 2, 1));
                        m.PowerUps[m.NextPu] = pu;
                        Broadcast(m, "pu", J(m.NextPu++, pu.Item1, pu.Item2, pu.Item3));
                    }
                }
                if (Now >= m.NextBuff)
                {
                    m.NextBuff = Now + (long)(BuffSeconds * 1000);
                    var alive = m.Fighters.Where(f => f.Alive).ToList();
                    if (alive.Count > 0)
                    {
                        var f = alive[m.Turn % alive.Count];
                        if (m.Turn++ % 2 == 0)
                            GiveBuff(m, f, 7); // shield
                        else
                            Broadcast(m, "debuff", J(f.Id, (int)DebuffKind.slow, BuffMs, Settings.Vars.SpeedNormalMultiplier / 2));
                    }
                }
                if (Now >= m.EndsAt)
                    EndMatch(m);
            }
        }

        void GiveBuff(Match m, Fighter f, int type)
        {
            Broadcast(m, "buff", J(f.Id, type, BuffMs));
            m.Timers.Add((Now + (long)BuffMs, () => Broadcast(m, "unbuff", J(f.Id, type))));
        }

        /// <summary>PowerUpType: split and big upgrade the attack, health heals 30 %, speed runs faster for a while, point scores.</summary>
        void PickUp(Match m, Fighter f)
        {
            foreach (var pu in m.PowerUps.ToList())
            {
                var (type, x, z) = pu.Value;
                if (!f.Alive || MathF.Sqrt((x - f.X) * (x - f.X) + (z - f.Z) * (z - f.Z)) > PickRange) continue;
                m.PowerUps.Remove(pu.Key);
                Broadcast(m, "pupick", J(pu.Key, f.Id, type));
                if (type == 2)
                {
                    f.Hp = Math.Min(f.MaxHp, f.Hp + f.MaxHp * 0.3f);
                    Broadcast(m, "hp", J(f.Id, f.Hp, 0));
                }
                else if (type == 3)
                {
                    Broadcast(m, "spd", J(f.Id, Settings.Vars.SpeedPUMultiplier));
                    GiveBuff(m, f, 5);
                    m.Timers.Add((Now + (long)BuffMs, () => Broadcast(m, "spd", J(f.Id, Settings.Vars.SpeedNormalMultiplier))));
                }
                else if (type == 4)
                {
                    f.Score += PointScore;
                    Broadcast(m, "score", J(f.Id, f.Score, f.Kills, f.Deaths));
                }
                else
                    Upgrade(m, f, type == 0 ? 0 : 1, type == 0 ? 3 : 1);
            }
        }

        /// <summary>Split: three shots a spread; big: the big projectile (model 1) and twice the radius; then back to the normal attack.</summary>
        void Upgrade(Match m, Fighter f, int proj, int bullets)
        {
            long at = f.UpgradeAt = Now;
            f.Proj = proj;
            f.Bullets = bullets;
            Broadcast(m, "atkup", J(f.Id, proj, bullets));
            m.Timers.Add((Now + (long)BuffMs, () =>
            {
                if (f.UpgradeAt != at) return;
                f.Proj = 0;
                f.Bullets = 1;
                Broadcast(m, "atkup", J(f.Id, 0, 1));
            }));
        }

        /// <summary>matchend: each team's kills, then every fighter's line; the top scorer is the MVP.</summary>
        void EndMatch(Match m)
        {
            Matches.Remove(m);
            var mvp = m.Fighters.OrderByDescending(f => f.Score).ThenByDescending(f => f.Kills).First();
            var users = m.Fighters.Select(f => string.Join(":", f.Id, f.Account?.Id ?? "-", f.Name, f == mvp ? 1 : 0, f.Score, f.Robo, f.Weapon, f.Pet,
                f.Kills, f.Deaths, 0, f.Team, f.Account?.Stars ?? 0));
            int kills0 = m.Fighters.Where(f => f.Team == 0).Sum(f => f.Kills), kills1 = m.Fighters.Where(f => f.Team == 1).Sum(f => f.Kills);
            Broadcast(m, "matchend", J(kills0, kills1, string.Join(";", users)));
            foreach (var f in Humans(m))
            {
                var a = f.Account;
                a.UnfinishedMatch = false;
                a.PlayCount++;
                a.LastScore = f.Score;
                a.LastKill = f.Kills;
                a.Highscore = Math.Max(a.Highscore, f.Score);
                a.HighestKill = Math.Max(a.HighestKill, f.Kills);
            }
            OnMatchEnded(m, mvp, kills0, kills1);
        }

        /// <summary>The match's result for its players, given each team's kills (the summary area's, Summary.cs).</summary>
        partial void OnMatchEnded(Match m, Fighter mvp, int kills0, int kills1);
    }
}
