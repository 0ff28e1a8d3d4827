using Xunit;
using Zalbedex.Components._6_Dashboard;
using Zalbedex.Dashboards;
namespace Zalbedex.Tests
{
    public class SmokeTest : HostTest
    {
        [Fact]
        public void ItemSolves()
        {
            var c = Add(new GH_Dashboard_ConstructItem());
            Set(c, "Name", "Energy"); Set(c, "Value", 42.0);
            Solve();
            Assert.Equal("Energy", Assert.Single(Out<DashboardItem>(c)).Name);
        }
    }
}
