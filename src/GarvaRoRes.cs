/*
 * The answer of a request to the game's backend: whether it succeeded and the text between the
 * answer's [res] tags, else the error's text.
 */
public delegate void GarvaRoRes(bool res, string str);
