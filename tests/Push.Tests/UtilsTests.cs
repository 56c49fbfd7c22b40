using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Push.Utils;
using Xunit;

namespace Push.Tests
{
    public class UtilsTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "push-tests-" + Guid.NewGuid().ToString("N"));

        public UtilsTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ZipPathAndUnzipRoundTripWithProgress()
        {
            string src = Path.Combine(dir, "src");
            Directory.CreateDirectory(Path.Combine(src, "sub"));
            File.WriteAllText(Path.Combine(src, "a.txt"), "alpha");
            File.WriteAllBytes(Path.Combine(src, "sub", "b.bin"), Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray());

            var zipped = new List<string>();
            var unzipped = new List<string>();
            string zip = Path.Combine(dir, "out.zip");
            ZipHelper.ZipPath(src, zip, (index, total, name) => zipped.Add($"{index}/{total}:{name}"));
            string target = Path.Combine(dir, "target");
            ZipHelper.Unzip(zip, target, (pos, len, name) => unzipped.Add(name));

            Assert.Equal(2, zipped.Count);
            Assert.Equal(2, unzipped.Count);
            Assert.Equal("alpha", File.ReadAllText(Path.Combine(target, "a.txt")));
            Assert.Equal(File.ReadAllBytes(Path.Combine(src, "sub", "b.bin")), File.ReadAllBytes(Path.Combine(target, "sub", "b.bin")));
        }

        [Fact]
        public void ZipPathOfFolderEndingInSeparatorKeepsEntryNames()
        {
            string src = Path.Combine(dir, "src");
            Directory.CreateDirectory(src);
            File.WriteAllText(Path.Combine(src, "a.txt"), "alpha");

            var zipped = new List<string>();
            ZipHelper.ZipPath(src + Path.DirectorySeparatorChar, Path.Combine(dir, "out.zip"), (index, total, name) => zipped.Add(name));

            Assert.Equal(new[] { "a.txt" }, zipped);
        }

        [Fact]
        public void InMemoryZipAndGZipRoundTrip()
        {
            var zip = ZipHelper.BinaryZip(new[] { new BinaryFile { FileName = "x/one.txt", FileBytes = Encoding.UTF8.GetBytes("one") } }, "a.zip");
            var files = ZipHelper.BinaryUnzip(zip);
            Assert.Equal("one.txt", files.Single().FileName);
            Assert.Equal("one", Encoding.UTF8.GetString(files.Single().FileBytes));

            byte[] text = Encoding.UTF8.GetBytes(new string('z', 1000));
            Assert.Equal(text, GZip.Decompress(GZip.Compress(text)));
        }

        [Fact]
        public void FileCompressAddsAndGetsFilesAndStrings()
        {
            string pack = Path.Combine(dir, "pack.bin");
            FileCompress.Create(pack);
            FileCompress.AddString(pack, "note", "你好, pack");
            FileCompress.AddFile(pack, "data.bin", "h1", new byte[] { 1, 2, 3 });
            FileCompress.AddFile(pack, "copy.bin", "h1", new byte[] { });

            Assert.Equal("你好, pack", FileCompress.GetString(pack, "note"));
            Assert.Equal(new byte[] { 1, 2, 3 }, FileCompress.GetFile(pack, "data.bin"));
            Assert.Equal(new byte[] { 1, 2, 3 }, FileCompress.GetFile(pack, "copy.bin"));
            Assert.Equal(new[] { "note", "data.bin", "copy.bin" }, FileCompress.GetFileList(pack).Select(f => f.FileName));
            Assert.True(FileCompress.HasHashCode(pack, "h1"));
        }

        [Fact]
        public void FileCompressRejectsDuplicateAndMissingNames()
        {
            string pack = Path.Combine(dir, "pack.bin");
            FileCompress.Create(pack);
            FileCompress.AddString(pack, "note", "x");
            Assert.Throws<FileException>(() => FileCompress.AddString(pack, "NOTE", "y"));
            Assert.Throws<FileException>(() => FileCompress.GetString(pack, "other"));
        }

        [Fact]
        public void HashAndHexHelpers()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", HashHex.MD5("abc").ToLower());
            Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", HashHex.SHA256("abc").ToLower());
            Assert.Equal("kAFQmDzST7DWlj99KOF/cg==", Hash64.MD5("abc"));
            Assert.Equal("616263", Hex.ToHex("abc").ToLower());
            Assert.Equal("abc", Hex.FromHex("616263"));
        }

        [Fact]
        public void CsvWriteThenReadKeepsQuotesCommasAndLineBreaks()
        {
            var rows = new[]
            {
                new CsvRow(new[] { "id", "text" }),
                new CsvRow(new[] { "1", "a,b \"quoted\"" }),
                new CsvRow(new[] { "2", "two" + Environment.NewLine + "lines" })
            };
            var sb = new StringBuilder();
            CsvHelper.Write(sb, rows);

            var read = CsvHelper.Read(sb.ToString());

            Assert.Equal(3, read.Length);
            Assert.Equal(rows.Select(r => r.Values), read.Select(r => r.Values));
        }
    }
}
