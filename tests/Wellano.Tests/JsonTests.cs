using System.Collections.Generic;
using System.IO;
using Wellano.Json;

namespace Wellano.Tests;

public class JsonTests
{
    /// <summary>
    /// Members are read by name; any other name goes to the base, which must step over its whole
    /// value.
    /// </summary>
    private sealed class Item : JsonSerializableObject
    {
        public string Name;
        public int Count;
        public bool Flag;
        public FileAccess Access;
        /// <summary>
        /// Missing is never set, so it is written as null and must read back as null.
        /// </summary>
        public string Missing;
        public List<string> Tags = new();
        public List<Item> Children = new();

        public override void ReadJsonProperty(JsonReader reader, string member)
        {
            switch (member)
            {
                case "name": Name = reader.ReadString(); break;
                case "count": Count = reader.ReadInt32(); break;
                case "flag": Flag = reader.ReadBoolean(); break;
                case "access": Access = reader.ReadEnum<FileAccess>(); break;
                case "missing": Missing = reader.ReadString(); break;
                case "tags": Tags = reader.ReadStrings(); break;
                case "children": Children = reader.ReadObjects<Item>(); break;
                default: base.ReadJsonProperty(reader, member); break;
            }
        }

        public override void WriteJsonFields(JsonWriter writer)
        {
            writer.Write("name", Name);
            writer.Write("count", Count);
            writer.Write("flag", Flag);
            writer.Write("access", Access);
            writer.Write("missing", Missing);
            writer.Write("tags", Tags);
            writer.Write("children", Children);
        }
    }

    [Fact]
    public void ObjectsRoundTrip()
    {
        var item = new Item { Name = "a \"quoted\"\nline \\ é", Count = -7, Flag = true, Access = FileAccess.ReadWrite, Tags = { "x", "" } };
        item.Children.Add(new Item { Name = "child", Count = 1 });
        // An all-default child checks that empty strings, zeros and empty lists round-trip too.
        item.Children.Add(new Item());

        var json = JsonWriter.ToJson(item);
        // Puts an unknown member at the start of every object, nested ones included. Its value
        // nests an array and an object and hides a "}" inside a string, so skipping has to track
        // nesting and strings. No value in item contains "{", so only object openings are touched.
        var read = JsonReader.FromJson<Item>(json.Replace("{", "{\"unknown\": {\"n\": [1, {\"s\": \"}\"}]},"));

        // Writing the read object again gives the original text, so the unknown members are not
        // carried along.
        Assert.Equal(json, JsonWriter.ToJson(read));
        Assert.Equal(item.Name, read.Name);
        Assert.Equal(FileAccess.ReadWrite, read.Access);
        Assert.Null(read.Missing);
        Assert.Equal(new[] { "x", "" }, read.Tags);
        Assert.Equal(2, read.Children.Count);
        Assert.Equal("child", read.Children[0].Name);
    }

    [Fact]
    public void ArraysOfArraysReadAsTheWhereBlockSequenceReadsThem()
    {
        // The writer's explicit separator before a nested sequence, and the reader's Skip over it.
        var text = new StringWriter();
        var writer = new JsonWriter(text, false);
        writer.WriteArrayStart();
        foreach (var block in new[] { "a", "b" })
        {
            // The writer emits no comma before the first element, as the expected text shows.
            writer.WriteNewMemberOrElement();
            writer.WriteArrayStart();
            writer.Write(block);
            writer.WriteNewMemberOrElement();
            writer.WriteArrayStart();
            writer.Write(block + "1");
            writer.WriteArrayEnd();
            writer.WriteArrayEnd();
        }
        writer.WriteArrayEnd();
        Assert.Equal("[[\"a\",[\"a1\"]],[\"b\",[\"b1\"]]]", text.ToString());

        var read = new List<string>();
        // The trailing member checks that reading the array stops right after its closing bracket.
        var reader = new JsonReader(new StringReader(text + ",\"after\""));
        Assert.True(reader.ReadArray(r =>
        {
            while (r.ReadArray(b =>
            {
                read.Add(b.ReadString());
                b.Skip();
                b.ReadStrings(read.Add);
                b.ReadArrayEnd();
                return false;
            })) { }
            return false;
        }));
        Assert.Equal(new[] { "a", "a1", "b", "b1" }, read);
        Assert.Equal("after", reader.ReadString());
    }
}
