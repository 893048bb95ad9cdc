/*
 * Checks PortConfigHasError on eight ports. It is false while every port lies in 1 to 65535, both
 * ends included, and true once any single port leaves that range.
 */
using IP_Dispatch.src;
using Xunit;

namespace IP_Dispatch.Tests
{
    public class PortConfigurationTests
    {
        private static PortConfiguration ValidPorts()
        {
            return new PortConfiguration
            {
                RRSPort = 1, LPPort = 2, TMPPort = 3, RCPPort = 4, TPPort = 5, DTPPort = 6, SelfDefineDataPort = 7, RTPPort = 65535
            };
        }

        [Fact]
        public void PortConfigHasError_IsFalseWhenEveryPortIsAPortNumber()
        {
            Assert.False(ValidPorts().PortConfigHasError);
        }

        /// <summary>
        /// 0 and 65536 sit one step outside each end. Only DTPPort changes, so the other seven
        /// ports stay valid.
        /// </summary>
        [Theory]
        [InlineData(0)]
        [InlineData(65536)]
        public void PortConfigHasError_IsTrueWhenOnePortIsOutOfRange(int port)
        {
            PortConfiguration configuration = ValidPorts();
            configuration.DTPPort = port;

            Assert.True(configuration.PortConfigHasError);
        }
    }
}
