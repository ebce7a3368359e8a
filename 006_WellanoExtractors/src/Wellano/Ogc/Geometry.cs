/*
 * Parses extended well-known binary into a tree of Geometry objects and writes that tree back as
 * well-known binary or well-known text. Reading takes a byte-order byte, then a type code with
 * optional Z, M and SRID flags, then either coordinates or counted sub-geometries. Point
 * coordinates go into points; polygon rings and the members of multi forms and collections go into
 * parts. Each nested member carries its own byte order and type code, so members may differ in
 * byte order. ToBinary and ToString walk the same tree, and WithoutSrid copies it with the SRID
 * cleared at every level.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Wellano.Ogc
{
    /// <summary>
    /// Byte order of well-known binary.
    /// </summary>
    public enum WkbByteOrder : byte
    {
        BigEndian = 0,
        LittleEndian = 1,
    }

    /// <summary>
    /// A simple-features geometry (point, line string, polygon, their multi forms and
    /// collections), read from extended well-known binary (EWKB, with optional SRID) and written as
    /// well-known binary or text.
    /// </summary>
    public sealed class Geometry
    {
        /// <summary>
        /// These are the high bits of an EWKB type code: Z, M, and an SRID that follows the code.
        /// The low 28 bits hold the base type, possibly in ISO thousands form.
        /// </summary>
        private const uint ZFlag = 0x80000000, MFlag = 0x40000000, SridFlag = 0x20000000;

        /// <summary>
        /// Indexed by base type codes 1 to 7; the entry at index 0 only fills the slot so ToString
        /// can index directly.
        /// </summary>
        private static readonly string[] Names =
            { "", "POINT", "LINESTRING", "POLYGON", "MULTIPOINT", "MULTILINESTRING", "MULTIPOLYGON", "GEOMETRYCOLLECTION" };

        private readonly uint type;
        private readonly bool hasZ;
        private readonly bool hasM;
        /// <summary>
        /// Holds the coordinate tuple of a point (exactly one) or the tuples of a line string or
        /// ring. Each array holds 2 to 4 doubles in the order they appear in the binary.
        /// </summary>
        private readonly List<double[]> points = new();
        /// <summary>
        /// Holds the rings of a polygon, or the members of a multi geometry or collection.
        /// </summary>
        private readonly List<Geometry> parts = new();

        private Geometry(uint type, bool hasZ, bool hasM, int? srid)
        {
            this.type = type;
            this.hasZ = hasZ;
            this.hasM = hasM;
            Srid = srid;
        }

        public int? Srid { get; }

        /// <exception cref="FormatException">The bytes are no (E)WKB geometry.</exception>
        public static Geometry FromBinary(ref byte[] ewkb)
        {
            try
            {
                // Short reads surface as EndOfStreamException and become a FormatException; an
                // unsupported type code throws FormatException directly.
                using var reader = new BinaryReader(new MemoryStream(ewkb));
                return Read(reader);
            }
            catch (EndOfStreamException e)
            {
                throw new FormatException("The geometry ends early", e);
            }
        }

        private static Geometry Read(BinaryReader reader)
        {
            // Byte 0 means big endian; any other value is read as little endian.
            bool bigEndian = reader.ReadByte() == (byte)WkbByteOrder.BigEndian;
            uint code = ReadUInt32(reader, bigEndian);
            // The SRID follows the type code only when the EWKB flag is set.
            int? srid = (code & SridFlag) != 0 ? (int)ReadUInt32(reader, bigEndian) : null;
            // ISO codes carry Z and M as thousands (1001, 2001, 3001).
            uint iso = (code & 0x0FFFFFFF) / 1000;
            // Code 1003 (polygon Z) gives iso 1, hence Z, and type 3. Code 3001 gives iso 3, hence
            // Z and M, and type 1. EWKB 0x80000001 sets Z through the flag and gives type 1.
            bool hasZ = (code & ZFlag) != 0 || iso is 1 or 3;
            bool hasM = (code & MFlag) != 0 || iso is 2 or 3;
            var geometry = new Geometry((code & 0x0FFFFFFF) % 1000, hasZ, hasM, srid);
            // Example: a point with Z and M reads 4 doubles, a plain 2D point 2.
            int dimensions = 2 + (hasZ ? 1 : 0) + (hasM ? 1 : 0);
            switch (geometry.type)
            {
                case 1:
                    geometry.points.Add(ReadPoint(reader, bigEndian, dimensions));
                    break;
                case 2:
                    geometry.ReadPoints(reader, bigEndian, dimensions);
                    break;
                case 3:
                    // A polygon is a ring count, each ring a point count with no header of its
                    // own, so each ring is read as a headerless line string with the polygon's
                    // dimensions.
                    for (uint i = ReadUInt32(reader, bigEndian); i > 0; i--)
                    {
                        var ring = new Geometry(2, hasZ, hasM, null);
                        ring.ReadPoints(reader, bigEndian, dimensions);
                        geometry.parts.Add(ring);
                    }

                    break;
                case 4:
                case 5:
                case 6:
                case 7:
                    // Multi forms and collections hold full geometries, each with its own byte
                    // order, type code and possibly an SRID, read recursively.
                    for (uint i = ReadUInt32(reader, bigEndian); i > 0; i--)
                    {
                        geometry.parts.Add(Read(reader));
                    }

                    break;
                default:
                    throw new FormatException($"Geometry type {code} is not supported");
            }

            return geometry;
        }

        private void ReadPoints(BinaryReader reader, bool bigEndian, int dimensions)
        {
            for (uint i = ReadUInt32(reader, bigEndian); i > 0; i--)
            {
                points.Add(ReadPoint(reader, bigEndian, dimensions));
            }
        }

        private static double[] ReadPoint(BinaryReader reader, bool bigEndian, int dimensions)
        {
            var point = new double[dimensions];
            for (int i = 0; i < dimensions; i++)
            {
                var bytes = reader.ReadBytes(8);
                // ReadBytes returns fewer bytes at the end of the stream instead of throwing, so a
                // short read is turned into EndOfStreamException here.
                if (bytes.Length < 8) throw new EndOfStreamException();
                // BitConverter works in machine order, so the bytes are reversed only when the
                // declared order differs from it.
                if (bigEndian == BitConverter.IsLittleEndian) Array.Reverse(bytes);
                point[i] = BitConverter.ToDouble(bytes, 0);
            }

            return point;
        }

        private static uint ReadUInt32(BinaryReader reader, bool bigEndian)
        {
            var bytes = reader.ReadBytes(4);
            if (bytes.Length < 4) throw new EndOfStreamException();
            if (bigEndian == BitConverter.IsLittleEndian) Array.Reverse(bytes);
            return BitConverter.ToUInt32(bytes, 0);
        }

        /// <summary>
        /// The same geometry without its spatial reference id, throughout its parts.
        /// </summary>
        public Geometry WithoutSrid()
        {
            var copy = new Geometry(type, hasZ, hasM, null);
            // The point arrays are shared with the original; only the parts are rebuilt,
            // recursively, so nested SRIDs are cleared too.
            copy.points.AddRange(points);
            copy.parts.AddRange(parts.Select(p => p.WithoutSrid()));
            return copy;
        }

        /// <summary>
        /// Well-known binary; Z and M are written as ISO type codes, an SRID as the EWKB flag.
        /// </summary>
        public byte[] ToBinary(ref WkbByteOrder byteOrder)
        {
            using var stream = new MemoryStream();
            using var writer = new BinaryWriter(stream);
            // Only BigEndian selects big endian; any other value writes little endian.
            Write(writer, byteOrder == WkbByteOrder.BigEndian);
            writer.Flush();
            return stream.ToArray();
        }

        private void Write(BinaryWriter writer, bool bigEndian)
        {
            writer.Write((byte)(bigEndian ? WkbByteOrder.BigEndian : WkbByteOrder.LittleEndian));
            // Z and M become ISO thousands: a point with Z and M is 3001, a polygon with Z is
            // 1003. An SRID ORs in the high flag, e.g. 0x20000001 for a 2D point; addition binds
            // tighter than |, so the flag never mixes into the type digits.
            uint code = type + (hasZ ? 1000u : 0) + (hasM ? 2000u : 0) | (Srid.HasValue ? SridFlag : 0);
            WriteUInt32(writer, bigEndian, code);
            // Nested members write their own SRID flag and value only if they still have one.
            if (Srid.HasValue) WriteUInt32(writer, bigEndian, (uint)Srid.Value);
            switch (type)
            {
                case 1:
                    WritePoint(writer, bigEndian, points[0]);
                    break;
                case 2:
                    WritePoints(writer, bigEndian);
                    break;
                case 3:
                    WriteUInt32(writer, bigEndian, (uint)parts.Count);
                    // Rings are written as bare point lists with no byte-order byte or type code,
                    // matching how Read expects them.
                    parts.ForEach(ring => ring.WritePoints(writer, bigEndian));
                    break;
                default:
                    // Multi forms and collections write each member as a full geometry with its
                    // own header.
                    WriteUInt32(writer, bigEndian, (uint)parts.Count);
                    parts.ForEach(part => part.Write(writer, bigEndian));
                    break;
            }
        }

        private void WritePoints(BinaryWriter writer, bool bigEndian)
        {
            WriteUInt32(writer, bigEndian, (uint)points.Count);
            points.ForEach(point => WritePoint(writer, bigEndian, point));
        }

        private static void WritePoint(BinaryWriter writer, bool bigEndian, double[] point)
        {
            foreach (var value in point)
            {
                var bytes = BitConverter.GetBytes(value);
                if (bigEndian == BitConverter.IsLittleEndian) Array.Reverse(bytes);
                writer.Write(bytes);
            }
        }

        private static void WriteUInt32(BinaryWriter writer, bool bigEndian, uint value)
        {
            var bytes = BitConverter.GetBytes(value);
            if (bigEndian == BitConverter.IsLittleEndian) Array.Reverse(bytes);
            writer.Write(bytes);
        }

        /// <summary>
        /// Well-known text, e.g. "POINT Z (1 2 3)" or "POLYGON ((0 0, 1 0, 1 1, 0 0))".
        /// </summary>
        public override string ToString()
        {
            // A 2D point (1, 2) gives "POINT (1 2)"; with Z and M it gives "POINT ZM (1 2 3 4)".
            var text = new StringBuilder(Names[type]);
            if (hasZ || hasM) text.Append(' ').Append(hasZ ? "Z" : string.Empty).Append(hasM ? "M" : string.Empty);
            text.Append(' ');
            AppendBody(text);
            return text.ToString();
        }

        private void AppendBody(StringBuilder text)
        {
            // A geometry with no points and no parts prints EMPTY, as does a point whose
            // coordinates are all NaN, e.g. "POINT EMPTY".
            if (points.Count == 0 && parts.Count == 0 || type == 1 && points[0].All(double.IsNaN))
            {
                text.Append("EMPTY");
                return;
            }

            text.Append('(');
            switch (type)
            {
                case 1:
                case 2:
                    text.Append(string.Join(", ", points.Select(Coordinates)));
                    break;
                // Collection members keep their type names, as in "GEOMETRYCOLLECTION (POINT (1
                // 2), LINESTRING (0 0, 1 1))". Multi forms and polygons list only the bodies of
                // their parts, as in "MULTIPOINT ((1 2), (3 4))".
                case 7:
                    text.Append(string.Join(", ", parts.Select(p => p.ToString())));
                    break;
                default:
                    for (int i = 0; i < parts.Count; i++)
                    {
                        if (i > 0) text.Append(", ");
                        parts[i].AppendBody(text);
                    }

                    break;
            }

            text.Append(')');
        }

        /// <summary>
        /// The "R" round-trip format with the invariant culture keeps full double precision and
        /// always uses a dot as decimal separator.
        /// </summary>
        private static string Coordinates(double[] point) =>
            string.Join(" ", point.Select(v => v.ToString("R", CultureInfo.InvariantCulture)));
    }
}
