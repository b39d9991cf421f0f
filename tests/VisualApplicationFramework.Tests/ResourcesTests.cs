using System;
using VisualApplicationFramework.LocalResources;
using Xunit;

namespace VisualApplicationFramework.Tests
{
    public class ResourcesTests
    {
        /// <summary>
        /// The repeaters write the count into the TotalItems text and read it back with Split(':')[1].
        /// </summary>
        [Fact]
        public void TotalItemsGivesTheCountBack()
        {
            string label = string.Format(Resources.TotalItems, 1234);

            Assert.Equal(1234, Convert.ToInt32(label.Split(':')[1].Trim()));
        }

        /// <summary>
        /// The home window bar shows the user, clock and server through these texts.
        /// </summary>
        [Fact]
        public void WindowBarTextsShowTheirValue()
        {
            Assert.Contains("mario", string.Format(Resources.User, "mario"));
            Assert.Contains("12:30", string.Format(Resources.Date, "12:30"));
            Assert.Contains("db01", string.Format(Resources.Server, "db01"));
        }
    }
}
