using System;
using Game;
using Game.GameData;
using Host;
using Xunit;
using Xunit.Abstractions;

namespace Tests.StatusEffects
{
	public class ProbeTests
	{
		private readonly ITestOutputHelper m_out;
		public ProbeTests(ITestOutputHelper o) { m_out = o; }
		private static StatusEffectGameData D(string id) { return ResourceManager.GetGameDataObject<StatusEffectGameData>(new Guid(id)); }

		[Fact]
		public void Probe()
		{
			using (var log = new ErrorLog())
			{
				MainScene scene = MainScene.Build();
				var mgr = scene.PlayerCharacter.GetComponent<StatusEffectManager>();
				var stats = scene.PlayerCharacter.GetComponent<CharacterStats>();
				var attack = stats.PrimaryAttack;
				m_out.WriteLine("attack " + attack);
				int adds = 0, changes = 0;
				mgr.OnAddStatusEffect.Subscribe((m, e) => adds++);
				mgr.OnStatusEffectsChanged.Subscribe(m => changes++);
				var r = mgr.AddNewEffect(D("100e09f0-8058-4585-98f6-e4e8addbf0d7"), attack);
				m_out.WriteLine(r.ResultType + " " + mgr.StatusEffects.Count + " " + mgr.StatusEffectBundles.Count + " " + adds + " " + changes + " might " + mgr.CalculateValueForStat(StatusEffectType.Might) + " " + stats.Might);
				var r2 = mgr.AddNewEffect(D("441d7e8b-aaf5-4aa5-865a-2d6cffb2e1be"), attack, 4f);
				var r3 = mgr.AddNewEffect(D("441d7e8b-aaf5-4aa5-865a-2d6cffb2e1be"), attack, 20f);
				m_out.WriteLine(r3.ResultType + " left " + r2.StatusEffect.DurationLeft);
				scene.Run(330);
				m_out.WriteLine("after " + mgr.StatusEffects.Count);
				foreach (var e in log.Errors) m_out.WriteLine("ERR " + e);
			}
		}
	}
}
