/*
 * Checks HUD and effect components by instantiating their prefabs and advancing frames or seconds
 * with the Play helpers. Tests add missing renderers or particle systems themselves so that alpha,
 * colour and enabled state can be read. They then assert how fuel warnings, floating fuel text,
 * blinking lights and self-destructing effects change over time.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class WidgetTests
{
	static T Spawn<T>() where T : MonoBehaviour
	{
		// Loads the prefab named after the component type from Resources and returns the clone's
		// component, so the type name must match the asset name.
		return Object.Instantiate(Resources.Load<T>(typeof(T).Name));
	}

	/// <summary>
	/// Fuel 90 gives alpha 0.5 and 200 gives 0. Fuel 0 gives alpha 1 and shows only the out-of-fuel
	/// warning. The icon stays visible in every case.
	/// </summary>
	[Theory]
	[InlineData(90, 0.5f, false, false)]
	[InlineData(200, 0, false, false)]
	[InlineData(0, 1, false, true)]
	public void FuelGaugeShowsFuelAndWarnings(float fuel, float alpha, bool low, bool outOfFuel)
	{
		Play.NewPlayer();
		HUD_Fuel gauge = Spawn<HUD_Fuel>();
		gauge.Refresh(fuel);
		Play.Frames(1);
		Assert.Equal(alpha, gauge.rend_pb_fuel.material.GetFloat("_Alpha"));
		Assert.Equal(low, gauge.fuel_low_warning.activeSelf);
		Assert.Equal(outOfFuel, gauge.fuel_out_warning.activeSelf);
		Assert.True(gauge.fuel_icon.activeSelf);
	}

	[Fact]
	public void LowFuelBlinks()
	{
		Play.NewPlayer();
		HUD_Fuel gauge = Spawn<HUD_Fuel>();
		// At fuel 5, the low warning and icon are shown at frame 6 and both are hidden 36 frames
		// later, while the out warning stays off.
		gauge.Refresh(5);
		Play.Frames(6);
		Assert.True(gauge.fuel_low_warning.activeSelf && gauge.fuel_icon.activeSelf);
		Play.Frames(36);
		Assert.False(gauge.fuel_low_warning.activeSelf || gauge.fuel_icon.activeSelf);
		Assert.False(gauge.fuel_out_warning.activeSelf);
	}

	[Fact]
	public void FuelAddedFloatsUpThenHidesOneAtATime()
	{
		Play.NewPlayer();
		HUD_Fuel gauge = Spawn<HUD_Fuel>();
		// The MeshRenderer is added so that the text's material alpha can be read.
		MeshRenderer text = gauge.fuel_added_obj.gameObject.AddComponent<MeshRenderer>();
		// Two additions are queued. At 0.75 s the text has risen and is about half faded, it is
		// still shown at 1.25 s, and it is hidden by 2.25 s.
		gauge.StartCoroutine(gauge.OnFuelAdded(10));
		gauge.StartCoroutine(gauge.OnFuelAdded(10));
		Play.Seconds(0.75f);
		Assert.True(gauge.fuel_added.activeSelf);
		Assert.True(gauge.fuel_added_obj.localPosition.y > 0);
		Assert.InRange(text.material.color.a, 0.4f, 0.6f);
		Play.Seconds(0.5f);
		Assert.True(gauge.fuel_added.activeSelf);
		Assert.True(gauge.fuel_added_obj.localPosition.y < 50);
		Play.Seconds(1);
		Assert.False(gauge.fuel_added.activeSelf);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void FlashLightTurnsOnAndOff(bool isFlare)
	{
		Play.NewPlayer();
		FlashLight light = Spawn<FlashLight>();
		light.isFlare = isFlare;
		// Checks at 2.5, 3.5 and 5.5 s fit a 3-second cycle of 2 s off then 1 s on. isFlare picks
		// whether the flare or the renderer is toggled.
		light.onTime = 1;
		light.offTime = 2;
		Renderer rend = light.gameObject.AddComponent<MeshRenderer>();
		Play.Seconds(2.5f);
		Assert.True(isFlare ? light.flare.enabled : rend.enabled);
		Play.Seconds(1);
		Assert.False(isFlare ? light.flare.enabled : rend.enabled);
		Play.Seconds(2);
		Assert.True(isFlare ? light.flare.enabled : rend.enabled);
	}

	[Theory]
	[InlineData(eLevel.WildWest, false)]
	[InlineData(eLevel.TropicalStorm, true)]
	public void FlashLightOffInDaylight(eLevel level, bool active)
	{
		Play.NewPlayer();
		// The road generator's level decides daylight: WildWest deactivates the light, and
		// TropicalStorm keeps it active.
		Spawn<RoadGenerator>().level = level;
		FlashLight light = Spawn<FlashLight>();
		light.NeedDisableAtDayTime = true;
		Play.Frames(1);
		Assert.Equal(active, light.gameObject.activeSelf);
	}

	[Fact]
	public void ParticleEffectDestroysItselfAfterItsDuration()
	{
		Play.NewPlayer();
		AutoDestructParticleSystem fx = Spawn<AutoDestructParticleSystem>();
		// Destroyed Unity objects compare equal to null, so fx == null shows that the effect was
		// destroyed between 1.9 and 2.1 seconds.
		fx.gameObject.AddComponent<ParticleSystem>().duration = 2;
		Play.Seconds(1.9f);
		Assert.True(fx != null);
		Play.Seconds(0.2f);
		Assert.True(fx == null);
	}
}
