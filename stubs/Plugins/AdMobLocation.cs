// Stand-in for the AdMob plug-in's banner positions.
public enum AdMobLocation { TopCenter }
