// Stand-in for the AdMob plug-in's banner sizes.
public enum AdMobBanner { Phone_320x50, SmartBanner }
