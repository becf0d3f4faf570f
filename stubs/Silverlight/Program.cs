// Stand-in for the Silverlight 5 offline installer: it installs nothing; the Silext stand-in reads
// the plug-in files that it carries.
using System;

static class Program
{
	static void Main()
	{
		Console.WriteLine("Silverlight 5 installer stand-in: use Silext to extract the plug-in files.");
	}
}
