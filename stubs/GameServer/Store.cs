// Store tables and images of the stand-in server (plain stand-in of the game's server, not the real one).
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class StoreItem
    {
        public int Id;
        public string Kind;      // "avatar", "ball" or "cannon"
        public string Currency;  // "gold" or "diamond"
        public int Price, Level, Hp, BulletCount;
        public string Name, NameCN;
        public string PictureType => Kind == "avatar" ? "Avatar" : (Kind == "ball" ? "Bullet" : "Cannon") + (Currency == "gold" ? "Gold" : "Diamond");
        public string Picture => $"http://203.0.113.10:3344/img/{PictureType}/{Id}.png";
    }

    public static class Store
    {
        public const string Version = "1";
        public static readonly List<StoreItem> Items = Build();
        public static readonly byte[] BlankPng = MakePng();

        public static StoreItem Find(int id) => Items.FirstOrDefault(x => x.Id == id);

        static List<StoreItem> Build()
        {
            var items = new List<StoreItem>();
            string[] names = { "Merry", "Isabella", "Victoria", "Arisa", "Sylphyn", "Natalya" };
            string[] namesCN = { "梅莉", "伊莎贝拉", "维多利亚", "阿丽莎", "希尔芬", "娜塔莉亚" };
            for (int i = 0; i < 6; i++)
                items.Add(new StoreItem { Id = 1001 + i, Kind = "avatar", Currency = "diamond", Price = i == 0 ? 0 : 100, Level = 1, Name = names[i], NameCN = namesCN[i] });
            for (int i = 0; i < 9; i++)
                items.Add(new StoreItem { Id = 2001 + i, Kind = "ball", Currency = "gold", Hp = 15 + i, Price = i * 1500, Level = 1 + i / 2 });
            for (int i = 0; i < 8; i++)
                items.Add(new StoreItem { Id = 3001 + i, Kind = "ball", Currency = "diamond", Hp = 18 + i, Price = 10 + i * 10, Level = 1 + i });
            for (int i = 0; i < 3; i++)
                items.Add(new StoreItem { Id = 4001 + i, Kind = "cannon", Currency = "gold", BulletCount = 1 + i, Price = i * 5000, Level = 1 + 2 * i });
            for (int i = 0; i < 2; i++)
                items.Add(new StoreItem { Id = 5001 + i, Kind = "cannon", Currency = "diamond", BulletCount = 2 + i, Price = 50 + i * 50, Level = 2 + 2 * i });
            return items;
        }

        // The table served at base + name (protocol.md 5b), or null for an unknown name.
        public static string Table(string name)
        {
            IEnumerable<StoreItem> Of(string kind, string currency) => Items.Where(x => x.Kind == kind && x.Currency == currency);
            JsonArray List(IEnumerable<StoreItem> items, System.Func<StoreItem, JsonObject> row) => new JsonArray(items.Select(x => (JsonNode)row(x)).ToArray());
            var t = new JsonObject { ["version"] = Version };
            switch (name)
            {
                case "version":
                    break;
                case "avatar_Info":
                    t["avatar"] = List(Items.Where(x => x.Kind == "avatar"), x => new JsonObject
                    { ["avatarId"] = x.Id, ["name"] = x.Name, ["name_CN"] = x.NameCN, ["picture"] = x.Picture, ["price"] = x.Price });
                    break;
                case "bullet_Gold_Info":
                    t["bullet_Gold"] = List(Of("ball", "gold"), x => new JsonObject
                    { ["bulletGoldId"] = x.Id, ["hp"] = x.Hp, ["price"] = x.Price, ["show"] = (x.Hp - 15).ToString(), ["level"] = x.Level, ["picture"] = x.Picture });
                    break;
                case "bullet_Diamond_Info":
                    t["bullet_Diamond"] = List(Of("ball", "diamond"), x => new JsonObject
                    { ["bulletDiamindId"] = x.Id, ["hp"] = x.Hp, ["price"] = x.Price, ["show"] = (x.Hp - 15).ToString(), ["level"] = x.Level, ["picture"] = x.Picture });
                    break;
                case "cannon_Gold_Info":
                    t["cannon_Gold"] = List(Of("cannon", "gold"), x => new JsonObject
                    { ["cannonGoldId"] = x.Id, ["bulletCount"] = x.BulletCount, ["price"] = x.Price, ["level"] = x.Level, ["cannonPicture"] = x.Picture });
                    break;
                case "cannon_Diamond_Info":
                    t["cannon_Diamond"] = List(Of("cannon", "diamond"), x => new JsonObject
                    { ["cannonDiamondId"] = x.Id, ["bulletCount"] = x.BulletCount, ["price"] = x.Price, ["level"] = x.Level, ["cannonPicture"] = x.Picture });
                    break;
                default:
                    return null;
            }
            return t.ToJsonString(new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }

        // A valid 1x1 transparent PNG.
        static byte[] MakePng()
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A });
            Chunk(png, "IHDR", new byte[] { 0, 0, 0, 1, 0, 0, 0, 1, 8, 6, 0, 0, 0 });
            var pixels = new MemoryStream();
            using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
                z.Write(new byte[] { 0, 0, 0, 0, 0 });
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var typed = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            WriteBE(s, (uint)data.Length);
            s.Write(typed);
            WriteBE(s, Crc32(typed));
        }

        static void WriteBE(Stream s, uint v) => s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });

        static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }
    }
}
