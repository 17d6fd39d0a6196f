/*
 * Checks that MemoryModule reads heap sizes from the -Xmx parameters of the Tomcat and
 * search-engine daemon commands and writes new sizes back into them.
 */
using System.Linq;
using bms.Common.Model;
using SOLDERA.NormalizeBI.ConfigurationWizard.Classes;
using SOLDERA.NormalizeBI.Model;
using Xunit;

namespace ConfigurationWizard.Tests
{
    public class MemoryModuleTests
    {
        private static Command Daemon(string name, string xmx)
        {
            Command command = new Command { Name = name };
            command.Parameters.Add("-server", "");
            command.Parameters.Add(xmx, "");
            return command;
        }

        private static MemoryEntity Thresholds()
        {
            return new MemoryEntity { HighPercent = 0.8, EDGE = 4096, MinValue = 2048, SuggestMinValue = 4096, AnalyzeMemory = 1024, MinSearchValue = 1024, SuggestSearchMinValue = 2048 };
        }

        [Fact]
        public void ReadsTheDaemonsHeapsAndWritesThemBack()
        {
            NBIService service = new NBIService();
            service.Commands.Add(Daemon("Start Tomcat Daemon", "-Xmx3584m"));
            // The name differs in case and has outer spaces, yet the test expects this command to
            // be found.
            service.Commands.Add(Daemon(" start searchengine daemon ", "-Xmx1536m"));

            MemoryModule memory = new MemoryModule(Thresholds(), false);
            memory.GetMemoryModule(service, false);

            // The read adds the headroom: 1024 above EDGE, else 512.
            Assert.Equal(4608, memory.MemorySize);
            Assert.Equal(2048, memory.SearchMemorySize);

            memory.MemorySize = 3584;
            memory.SearchMemorySize = 5120;
            // Writing takes headroom off again: 3584 is expected as -Xmx3072m (512 less) and 5120
            // as -Xmx4096m (1024 less).
            memory.SetMemoryModule(service);

            string[] tomcat = service.Commands[0].Parameters.Select(p => p.Key).ToArray();
            // The old -Xmx key is replaced rather than kept, and the new keys follow -server in
            // this order.
            Assert.Equal(new[] { "-server", "-XX:PermSize", "-XX:MaxPermSize", "-Xmx3072m", "-Xms1024m" }, tomcat);
            Assert.Equal("256m", service.Commands[0].Parameters.GetDictVal<string>("-XX:PermSize"));
            string[] search = service.Commands[1].Parameters.Select(p => p.Key).ToArray();
            // The search daemon's -Xms is expected to be one below its -Xmx.
            Assert.Equal(new[] { "-server", "-XX:PermSize", "-XX:MaxPermSize", "-Xmx4096m", "-Xms4095m" }, search);
            Assert.Equal("1024m", service.Commands[1].Parameters.GetDictVal<string>("-XX:MaxPermSize"));
        }
    }
}
