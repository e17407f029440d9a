using System.IO;
using Alsanor.Strange.Mediators;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class AppContextView : ContextView, IAppView
	{
		//the views the app mediator mediates with the app
		public BackgroundView appBackgroundView;

		public MediatableView uiAnimationView;

		public IMediatableView backgroundView {
			get {
				return appBackgroundView;
			}
		}

		public IMediatableView uiAnimation_ugui {
			get {
				return uiAnimationView;
			}
		}

		public override IHex4Context GetContext()
		{
			return new AppContext(this);
		}

		// the start got through: the next start is no safe start (LoadingHandler.InitSafeStartUp)
		public void AppStarted()
		{
			string path = Path.Combine(Application.persistentDataPath, "safe_startup");
			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}
	}
}
