using System;
using Alsanor.Hex4;
using Hex4.Host;
using strange.extensions.context.impl;
using UnityEngine;
using Xunit;

namespace Hex4.Tests
{
	[Collection(PlayerLoopCollection.Name)]
	public class StartTests : IDisposable
	{
		public StartTests()
		{
			PlayerLoop.Reset();
		}

		public void Dispose()
		{
			PlayerLoop.Reset();
		}

		[Fact]
		public void TheAppStartsAndBindServicesBindsTheComponentsOfTheServicesObject()
		{
			Scene.Create();
			PlayerLoop.RunFrame();

			var binder = CrossContext.firstContext.injectionBinder;
			var services = GameObject.FindGameObjectWithTag("Services");
			Assert.Same(services.GetComponent<TickService>(), binder.GetInstance<ITickService>());
			Assert.Same(services.GetComponent<ConfigService>(), binder.GetInstance<IConfigService>());
			Assert.Same(services.GetComponent<UserDataService>(), binder.GetInstance<IUserDataService>());
		}
	}
}
