/*
 * Adds TranslationService to Kernel as the service for ITranslateService when Do is called.
 */
using Mellatec.Server.Services.Contracts;

namespace Mellatec.Translation.Services.Register
{
	public class ServiceRegister
	{
		public static void Do()
		{
			Kernel.AddService<ITranslateService, TranslationService>();
		}
	}
}
