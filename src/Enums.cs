/// <summary>
/// Names the game's choices; each value is its position from zero, the number stored in PlayerPrefs
/// and used to index prefab and price lists, so reordering shifts both.
/// </summary>
public enum eGameMode {
	OneWay,
	TwoWay,
	Race
}

public enum ePlayerCarType {
	CarXV750,
	CarXR600r,
	CarVespa,
	CarT100,
	CarDucati,
	CarRoadGlide,
	CarDucati1199
}

public enum ePlayerConductorType {
	BikerMale,
	FatMale,
	SexyGirl
}

public enum eInputMode {
	turnAccelerometer,
	turnTouchButton,
	turnTouchArea,
	accelerateTouchArea,
	accelerateTouchButton,
	accelerateAutomatic
}

public struct sInputMode {
	public eInputMode turnMode;
	public eInputMode accelerateMode;
}

public enum eUpgradeType {
	Engine,
	Handling,
	Brake
}

// begin is the race running.
public enum eGameState {
	begin,
	pause,
	end
}
