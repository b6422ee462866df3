/// <summary>
/// The game's own enums. GameState and HintType are stored by number in the binary save and
/// parsed by name from the cloud save, so neither order nor names may change.
/// </summary>
public enum MoveDirection { left, right, up, down }

/// <summary>
/// A fresh save holds startNew (0), the state of a player who has not played yet.
/// </summary>
public enum GameState { startNew, mainScene, tutorial, levelUp, endGame, restart }

/// <summary>
/// The values index HintsManager.hints and ProgressData.hintsStartUnlockLevel; none (0) means no
/// hint is selected. The names build the localisation terms.
/// </summary>
public enum HintType { none, back, creator, deletor, horizontal_deletor, vertical_deletor, swap, levelUp }

public enum HintState { hidden, locked, empty, available, cooldown, unactive }

/// <summary>
/// Where a layer stands in its cake: the first, one in the middle or the last.
/// </summary>
public enum CakeLayerType { first, middle, last }

public enum SpiderState { hidden, looking, stoling }

/// <summary>
/// In the order of SagaView.pointSprites: disabled, enabled, passed.
/// </summary>
public enum SagaPointState { disable, enable, passed }

public enum HeartState { empty, restoring, full, blocked }

public enum FriendsAskPanelType { ask, send, invite }

public enum GiftType { money }

/// <summary>
/// LanguageElement.GetLanguage turns a name into a code by replacing '_' with '-'.
/// </summary>
public enum LanguageName { en_US, ru_RU }

/// <summary>
/// In the order of the statistic's label "Rank (none-0,deer-1,racoon-2,snake-3)".
/// </summary>
public enum PlayerType { None, Deer, Racoon, Snake }

public enum FBstatus { pending, waiting_picture, canceled }
