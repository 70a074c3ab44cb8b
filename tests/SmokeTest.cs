using Xunit;

namespace Tests
{
    public class SmokeTest
    {
        [Fact]
        public void TitleOpensTheList()
        {
            using (var game = new TestGame())
            {
                Assert.Contains("views: TitleView", game.Do("show"));
                game.Do("click TitleView.Play");
                Assert.Contains("views: LevelsView", game.Do("show"));
            }
        }
    }
}
