/*
 * Checks ProxyObject before and after loading assemblies by name: version text, and invocation by
 * type and method name, which succeeds only when both exist.
 */
using Xunit;

namespace Update.Tests
{
    public class Marker
    {
        /// <summary>
        /// Static, because the test holds no reference to the instance on which the proxy calls
        /// Mark.
        /// </summary>
        public static bool called;

        public void Mark()
        {
            called = true;
        }
    }

    public class ProxyObjectTests
    {
        [Fact]
        public void LoadsAssemblyAndInvokesMethodsThatExist()
        {
            ProxyObject proxy = new ProxyObject();
            Assert.Equal("", proxy.Version());
            Assert.False(proxy.Invoke("Update.Tests.Marker", "Mark"));

            proxy.LoadAssembly("Update");
            Assert.Equal("1.0.0.0", proxy.Version());

            proxy.LoadAssembly("Update.Tests");
            Assert.False(proxy.Invoke("Update.Tests.NoSuchClass", "Mark"));
            Assert.False(proxy.Invoke("Update.Tests.Marker", "NoSuchMethod"));
            Assert.False(Marker.called);
            Assert.True(proxy.Invoke("Update.Tests.Marker", "Mark"));
            Assert.True(Marker.called);
        }
    }
}
