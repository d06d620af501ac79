/*
 * Tests single scene helpers apart from the menu flow: the wheel controller's motion blur amount,
 * the material factory's per-shader cache, the background and player shadow set up at launch, and
 * a spark that plays in real time.
 */
using System;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

public class SceneHelperTests : GameTest
{
    [Fact]
    public void HoldingUpSpinsTheWheelAndCapsItsMotionAmount()
    {
        var renderer = new GameObject("Blur").AddComponent<Renderer>();
        renderer.sharedMaterial = new Material(Shader.Find("Hidden/Blur"));
        // The wheel gets a Rigidbody with its controller, an acceleration of 30 and the blur
        // renderer before the up key is held.
        var wheel = new GameObject("Wheel", typeof(Rigidbody), typeof(ExampleWheelController)).GetComponent<ExampleWheelController>();
        wheel.acceleration = 30;
        wheel.motionVectorRenderer = renderer;
        int motionAmount = Shader.PropertyToID("_MotionAmount");

        Host.HoldKey(KeyCode.UpArrow, true);
        Wait(0.5);
        float amount = renderer.material.GetFloat(motionAmount);
        Assert.InRange(amount, 0.1f, 0.2f);
        // The instance material and the shared material must hold the same motion amount.
        Assert.Equal(0f, renderer.sharedMaterial.GetFloat(motionAmount) - amount);
        Wait(2);
        // Two more seconds of holding only reach 0.25, so the value stops there.
        Assert.Equal(0.25f, renderer.material.GetFloat(motionAmount));
    }

    [Fact]
    public void MaterialFactoryCachesOneMaterialPerShaderAndDisposesThem()
    {
        var factory = new MaterialFactory();
        var material = factory.Get("Hidden/Post FX/Bloom");
        // The material's name is derived from the shader path: "Hidden/Post FX/Bloom" gives
        // "PostFX - Bloom". A second request for the same path returns the same instance.
        Assert.Equal("PostFX - Bloom", material.name);
        Assert.Same(material, factory.Get("Hidden/Post FX/Bloom"));
        Assert.Throws<ArgumentException>(() => factory.Get(""));

        factory.Dispose();
        // A frame must pass after Dispose before the destroyed material compares equal to null. A
        // later Get then builds a new one.
        Host.Frame();
        Assert.True(material == null);
        Assert.NotSame(material, factory.Get("Hidden/Post FX/Bloom"));
    }

    [Fact]
    public void TheBackgroundFitsTheCameraAndThePlayerHasAShadow()
    {
        Launch();
        Assert.Equal(10 / 8f, Find("Background").transform.localScale.y);
        var shadow = Find("Shadow").GetComponent<SpriteRenderer>();
        var player = Find("Player").GetComponent<SpriteRenderer>();
        // The shadow is a child of the player, copies its sprite and draws one sorting order below
        // it.
        Assert.Same(player.transform, shadow.transform.parent);
        Assert.Same(player.sprite, shadow.sprite);
        Assert.Equal(player.sortingOrder - 1, shadow.sortingOrder);
    }

    [Fact]
    public void ASparkAdvancesInRealTimeAndRemovesItselfAfterASecond()
    {
        Launch();
        // With time slowed to 0.01, the particle time of about 0.5 after 0.5 s of waiting shows
        // the spark runs on unscaled time.
        Time.timeScale = 0.01f;
        // The spark prefab comes from the HighScoreParticle on child 1 of the game-over panel.
        var marker = Find("GameManager").GetComponent<GameManager>().gameOverPanel.transform.GetChild(1);
        var spark = UnityEngine.Object.Instantiate(marker.GetComponent<HighScoreParticle>().sparkArray[0]);
        Wait(0.5);
        Assert.InRange(spark.GetComponent<ParticleSystem>().time, 0.45f, 0.55f);
        Wait(0.6);
        Assert.True(spark == null);
    }
}
