/*
 * Checks that a SetBoolTokenOnInteract component, after the engine loop is reset and the bool
 * tokens cleared, sets its token only once an OnInteract message is sent and a further frame runs.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>The game's own components driven through the stand-in's objects and frame loop.</summary>
    public class EngineTests
    {
        [Fact]
        public void InteractMessageSetsTokenThroughTheFrameLoop()
        {
            EngineLoop.Reset();
            Tokens.ClearBoolTokens();
            var go = new GameObject("Lever");
            var setter = go.AddComponent<SetBoolTokenOnInteract>();
            setter.Token = "lever_pulled";
            setter.Value = true;
            // A frame before any message leaves the token false, so only the interaction can have
            // set it.
            EngineLoop.Frame();
            Assert.False(Tokens.GetBool("lever_pulled"));

            go.SendMessage("OnInteract");
            EngineLoop.Frame();

            Assert.True(Tokens.GetBool("lever_pulled"));
            Assert.False(Tokens.GetBool("!lever_pulled"));
        }
    }
}
