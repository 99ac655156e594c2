// Does the phone's part for the app where no MAUI platform runs: starts it, shows its pages as
// text, answers its alerts from the input and reads commands: tap N, type TEXT, quit.
using System.Collections.Concurrent;
using kz.dalvovik.dalvovik;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Handlers;

/// <summary>
/// Serves as the app's synchronization context and dispatcher. Continuations, posted callbacks and
/// dispatched actions all go into one queue, which Finish drains on the thread that built the host.
/// </summary>
public class ConsoleHost : SynchronizationContext, IDispatcher, IDispatcherProvider
{
	readonly TextReader input;
	readonly TextWriter output;
	readonly BlockingCollection<Action> queue = new();
	readonly Thread thread = Thread.CurrentThread;
	/// <summary>
	/// Buttons in the order Print met them on the last screen, so tap N presses buttons[N - 1].
	/// </summary>
	readonly List<Button> buttons = new();
	/// <summary>
	/// Number of async void methods still running, kept by OperationStarted and OperationCompleted.
	/// While it is above zero, Finish waits for more work instead of printing.
	/// </summary>
	int operations;
	IMauiContext context;

	public static void Main()
	{
		var host = new ConsoleHost(Console.In, Console.Out);
		host.Start();
		// Run returns false on quit, or when ReadLine gives null at the end of input.
		while (host.Run(Console.ReadLine())) { }
	}

	public ConsoleHost(TextReader input, TextWriter output)
	{
		this.input = input;
		this.output = output;
	}

	public void Start()
	{
		// Both are set before the app is built, so awaits and Dispatcher calls made while the
		// window is created are queued here.
		SetSynchronizationContext(this);
		DispatcherProvider.SetCurrent(this);
		MauiApp mauiApp = MauiProgram.CreateMauiApp();
		// The keyed entry sends DisplayAlert calls to Alert, so alerts are printed and answered
		// from the input.
		context = new MauiContext(new ServiceCollection()
			.AddKeyedSingleton<Func<Page, AlertArguments, Task<bool>>>("Microsoft.Maui.Controls.DisplayAlert", Alert)
			.BuildServiceProvider());
		var app = (Application)mauiApp.Services.GetRequiredService<IApplication>();
		app.DescendantAdded += (sender, e) =>
		{
			// Handlers with empty mappers and plain-object platform views let the window, pages
			// and carousels exist without a platform. A page keeps a handler it already has.
			if (e.Element is Window window)
				window.Handler = new HostWindowHandler(context);
			else if (e.Element is Page page)
				page.Handler ??= new HostViewHandler(context);
			else if (e.Element is CarouselView carousel)
			{
				carousel.Handler = new HostViewHandler(context);
				// Nothing scrolls here, so a scroll request only moves Position, which Print
				// reads.
				carousel.ScrollToRequested += (_, request) => carousel.Position = request.Index;
			}
		};
		((IApplication)app).CreateWindow(null);
		Finish();
	}

	// Runs one command and prints the page that it leaves; false on quit or end of input.
	public bool Run(string command)
	{
		if (command == null || command == "quit")
			return false;
		// N is 1-based and must be among the buttons printed by the last Finish. Any other tap
		// falls through to the help line.
		if (command.StartsWith("tap ") && int.TryParse(command[4..], out int n) && n >= 1 && n <= buttons.Count)
			((IButton)buttons[n - 1]).Clicked();
		else if (command.StartsWith("type "))
			Find<Entry>(Shell.Current.CurrentPage)?.Text = command[5..];
		else
			output.WriteLine("commands: tap N, type TEXT, quit");
		Finish();
		return true;
	}

	Task<bool> Alert(Page page, AlertArguments alert)
	{
		output.WriteLine($"== {alert.Title}: {alert.Message}");
		// A null Cancel is left out, so a one-button alert lists only Accept.
		output.WriteLine($"buttons: {string.Join(" / ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null))}");
		// Reads one line per alert. Only an exact match with Accept confirms, so any other text
		// counts as a refusal.
		return Task.FromResult(input.ReadLine() == alert.Accept);
	}

	// Runs the page's work, with what it awaits, to its end, then prints the page that is shown.
	void Finish()
	{
		// Runs queued work without waiting. While an async void method is unfinished, it blocks
		// for the next item; the empty action from OperationCompleted wakes it to recheck the
		// count.
		while (queue.TryTake(out Action action) || (operations > 0 && queue.TryTake(out action, -1)))
			action();
		Page page = Shell.Current.CurrentPage;
		// Buttons are renumbered from the page about to be printed.
		buttons.Clear();
		output.WriteLine($"--- {page.GetType().Name}");
		Print(page);
	}

	void Print(IVisualTreeElement element)
	{
		// An invisible element hides its whole subtree.
		if (element is VisualElement visual && !visual.IsVisible)
			return;
		if (element is Label label && !string.IsNullOrEmpty(label.Text))
			output.WriteLine($"{label.Text} (size {label.FontSize})");
		else if (element is Entry entry)
			output.WriteLine($"[{entry.Text}]");
		else if (element is Button button)
		{
			buttons.Add(button);
			// A button without text is shown by its image file name, such as delete48.svg.
			output.WriteLine($"{buttons.Count}: {button.Text ?? (button.ImageSource as FileImageSource)?.File}");
		}
		else if (element is CarouselView carousel)
		{
			// Only the slide at Position is printed, built from the template and bound to that
			// item. A Position past the items prints no slide.
			object item = carousel.ItemsSource?.Cast<object>().ElementAtOrDefault(carousel.Position);
			if (item != null)
			{
				var slide = (View)carousel.ItemTemplate.CreateContent();
				slide.BindingContext = item;
				Print(slide);
			}
		}
		foreach (IVisualTreeElement child in element.GetVisualChildren())
			Print(child);
	}

	/// <summary>
	/// Returns the element itself if it is a T, else the first match among its children, searched
	/// depth-first.
	/// </summary>
	static T Find<T>(IVisualTreeElement element) where T : class =>
		element as T ?? element.GetVisualChildren().Select(Find<T>).FirstOrDefault(found => found != null);

	public override void Post(SendOrPostCallback callback, object state) => queue.Add(() => callback(state));

	public override void OperationStarted() => Interlocked.Increment(ref operations);

	public override void OperationCompleted()
	{
		Interlocked.Decrement(ref operations);
		// Wakes a Finish blocked in TryTake so it sees the lowered count.
		queue.Add(() => { });
	}

	/// <summary>
	/// True on any thread other than the one that constructed the host.
	/// </summary>
	public bool IsDispatchRequired => Thread.CurrentThread != thread;

	public bool Dispatch(Action action)
	{
		queue.Add(action);
		return true;
	}

	public bool DispatchDelayed(TimeSpan delay, Action action) => throw new NotSupportedException();

	public IDispatcherTimer CreateTimer() => throw new NotSupportedException();

	public IDispatcher GetForCurrentThread() => this;

	class HostWindowHandler : ElementHandler<IWindow, object>
	{
		/// <summary>
		/// The empty mapper passes no property to the platform object.
		/// </summary>
		public HostWindowHandler(IMauiContext context) : base(new PropertyMapper<IWindow>()) => SetMauiContext(context);

		protected override object CreatePlatformElement() => new object();
	}

	class HostViewHandler : ViewHandler<IView, object>
	{
		public HostViewHandler(IMauiContext context) : base(new PropertyMapper<IView>()) => SetMauiContext(context);

		protected override object CreatePlatformView() => new object();
	}
}
