using EPControl;
using EPDataViewer;
using Xunit;

namespace EPDataViewer.Tests
{
	public class RunModeTests : Host
	{
		[Fact]
		public void R1_ViewerKOnPagePShowsRowPTimesCountPlusK()
		{
			DataViewer[] g = Run(6, 4);
			Assert.Equal("Name 0,Name 1,Name 2,Name 3", Shown());
			Assert.Equal("30", g[3].Controls[1].Text);
			Do(head, 1);
			Assert.Equal("Name 4,Name 5,-,-", Shown());
			Assert.True(g[1].HasData());
			Assert.False(g[2].HasData());
		}
	}
}
