using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace DORVIBEX.Web.Mobile.TORVEREL.Tests
{
    /// <summary>
    /// The head's resources: R, which aapt makes from the manifest and Resources/ when the head is built, gives each
    /// name the number that the head's code uses for it.
    /// </summary>
    public class AndroidResourcesTests
    {
        [Fact]
        public void RGivesEachResourceTheNumberTheHeadsCodeUses()
        {
            var head = Path.Combine(StandIns.FindRepository(), "002_DORVIBEXWebMobileTORVERELDroid");
            var r = File.ReadAllText(Path.Combine(head, "obj", "R", "dorvibex", "web", "mobile", "torverel", "R.java"));
            var resource = File.ReadAllText(Path.Combine(head, "src", "Resource.cs"));
            int InR(string type, string name) =>
                Convert.ToInt32(Regex.Match(r, $@"class {type} {{[^}}]*\bint {name}=0x(\w+);").Groups[1].Value, 16);
            int InResourceCs(string type, string name) =>
                int.Parse(Regex.Match(resource, $@"class {type}\s*{{[^}}]*\bint {name} = (\d+);").Groups[1].Value);

            Assert.Equal(InR("id", "toolbar"), InResourceCs("Id", "toolbar"));
            Assert.Equal(InR("layout", "tabbar"), InResourceCs("Layout", "Tabbar"));
            Assert.Equal(InR("layout", "toolbar"), InResourceCs("Layout", "Toolbar"));
            Assert.Equal(InR("mipmap", "icon"), InResourceCs("Mipmap", "icon"));
        }
    }
}
