/*
 * Tests FreshKeeper: a subscription receives the current value at once, then each change, until
 * its owner is destroyed or its check returns false.
 */
using System.Collections.Generic;
using EasyStartPack.HelperClasses;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class FreshTests
    {
        [Fact]
        public void GetCallsBackAtOnceThenOnEachChangeWhileTheOwnerLives()
        {
            Engine.Reset();
            var keeper = new FreshKeeper<int>(5);
            var owner = new GameObject("label");
            var seen = new List<int>();
            keeper.FreshValue.Get(owner, seen.Add);

            keeper.Value = 5;
            keeper.Value = 7;
            Object.DestroyImmediate(owner);
            keeper.Value = 9;

            // Setting 5 again causes no callback, so 5 appears once, from the immediate call; 9
            // comes after the owner was destroyed.
            Assert.Equal(new[] { 5, 7 }, seen);
        }

        [Fact]
        public void GetWithACheckStopsOnceTheCheckFails()
        {
            var keeper = new FreshKeeper<string>();
            bool actual = true;
            var seen = new List<string>();
            keeper.FreshValue.Get(() => actual, seen.Add);

            keeper.Value = "a";
            actual = false;
            keeper.Value = "b";
            actual = true;
            keeper.Value = "c";

            // The initial null comes from the immediate call; "b" is skipped while the check
            // fails, and "c" is not delivered either, so the first failed check ends the
            // subscription.
            Assert.Equal(new string[] { null, "a" }, seen);
        }
    }
}
