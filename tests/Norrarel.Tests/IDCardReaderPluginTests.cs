using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace Norrarel.Tests
{
    // The reader stand-in (stubs/Termb, libTermb.so) holds the card written to the file $TERMB_CARD names.
    public class IDCardReaderPluginTests
    {
        /// <summary>
        /// Invokes the plugin the way its host does, with a dynamic object carrying data and
        /// callback. Every string passed to the callback is kept in order, so r[0] is the first
        /// answer.
        /// </summary>
        private static async Task<List<string>> Run(IDCardReaderPlugin.IDCardReaderPlugin plugin, string data)
        {
            var calls = new List<string>();
            dynamic p = new ExpandoObject();
            p.data = data;
            // Returns an already completed task, so the plugin's await on the callback goes on at
            // once.
            p.callback = (Func<object, Task<object>>)(o => { calls.Add((string)o); return Task.FromResult<object>(null); });
            await plugin.Execute(p);
            return calls;
        }

        [Fact]
        public async Task OpenAndReadCardWithPhoto()
        {
            var dir = Path.Combine(Path.GetTempPath(), "termb-test");
            Directory.CreateDirectory(dir);
            // The photo is the three bytes FF D8 FF. Base64 turns them into "/9j/", which is the
            // value checked at 47 and 50.
            File.WriteAllBytes(Path.Combine(dir, "p.jpg"), new byte[] { 0xFF, 0xD8, 0xFF });
            File.WriteAllText(Path.Combine(dir, "card.txt"),
                "name=张三\nsex=男\nnation=汉\nbirthday=19900101\naddress=北京市东城区1号\nidcode=110101199001011234\n" +
                "department=北京市公安局\nstartdate=20200101\nenddate=20300101\nphoto=" + Path.Combine(dir, "p.jpg") + "\n" +
                "front=" + Path.Combine(dir, "p.jpg") + "\n");
            var plugin = new IDCardReaderPlugin.IDCardReaderPlugin();

            // No file exists at this path. Open still succeeds, but the read below finds no card.
            Environment.SetEnvironmentVariable("TERMB_CARD", Path.Combine(dir, "no-card.txt"));
            var r = await Run(plugin, "{\"Action\":\"open\",\"CallbackName\":\"onOpen\"}");
            Assert.Equal("window[\"onOpen\"]({\"success\":true,\"code\":\"OK\",\"msg\":\"连接成功，端口: 1001\"})", r[0]);

            r = await Run(plugin, "{\"Action\":\"read\",\"CallbackName\":\"onRead\"}");
            Assert.Contains("寻卡失败", r[0]);

            // The card file is named only now, so the failed read above and the reads below use
            // the same plugin.
            Environment.SetEnvironmentVariable("TERMB_CARD", Path.Combine(dir, "card.txt"));
            r = await Run(plugin, "{\"Action\":\"readWithPhoto\",\"CallbackName\":\"onRead\"}");
            Assert.Contains("\"name\":\"张三\",\"sex\":\"男\",\"nation\":\"汉\",\"birthday\":\"19900101\",\"address\":\"北京市东城区1号\"," +
                "\"idNumber\":\"110101199001011234\",\"department\":\"北京市公安局\"", r[0]);
            Assert.Contains("\"photoBase64\":\"/9j/\"", r[0]);

            r = await Run(plugin, "{\"Action\":\"readFrontAndBack\",\"CallbackName\":\"onFB\",\"NoJudge\":false}");
            Assert.Contains("\"data\":{\"frontBase64\":\"/9j/\"", r[0]);

            // Without a CallbackName the answer is the bare JSON, not wrapped in
            // window["..."](...).
            r = await Run(plugin, "{\"Action\":\"status\"}");
            Assert.Equal("{\"success\":true,\"code\":1,\"msg\":\"状态正常\"}", r[0]);

            r = await Run(plugin, "{\"Action\":\"close\",\"CallbackName\":\"onClose\"}");
            Assert.Contains("\"success\":true", r[0]);
        }
    }
}
