using System;
using PoolPartyPanic.Assets.Scripts.Manager;
using UnityEngine;
using Xunit;

namespace PoolPartyPanic.Tests
{
    public class GuestTests : HostTest
    {
        [Fact]
        public void Explore()
        {
            AppDomain.CurrentDomain.FirstChanceException += (o, e) => { if (e.Exception is NullReferenceException) System.IO.File.AppendAllText("/tmp/gx/ex.txt", Environment.StackTrace + "\n----\n"); };
            Run("click Play", "wait 1", "click MiddleLevelButton", "wait 2", "click ContinueButton", "wait 20");
            System.IO.File.WriteAllText("/tmp/gx/out.txt", Output);
        }
    }
}
