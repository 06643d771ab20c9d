using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using ePubFix;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ePubFix.Tests
{
	/// <summary>
	/// Opens the real MForm and reaches its private controls and members, as the tests need.
	/// </summary>
	internal static class Window
	{
		public static MForm Open()
		{
			MForm form = new MForm();
			form.Show();
			Application.DoEvents();
			return form;
		}

		public static T Get<T>(MForm form, string field)
		{
			return (T)typeof(MForm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		public static object Call(MForm form, string method, params object[] arguments)
		{
			try
			{
				return typeof(MForm).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, arguments);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		/// <summary>
		/// Lets the window handle its messages until the condition holds.
		/// </summary>
		public static void PumpUntil(Func<bool> done)
		{
			DateTime limit = DateTime.Now.AddSeconds(60);
			while (!done())
			{
				Assert.True(DateTime.Now < limit, "the window did not get there in time");
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}
	}
}
