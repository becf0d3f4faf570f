user_pref("browser.shell.checkDefaultBrowser", false);
user_pref("browser.startup.homepage", "about:home");
user_pref("plugin.state.npctrl", 2);
