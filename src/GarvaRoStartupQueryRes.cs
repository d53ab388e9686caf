/*
 * The answer of a startup query: whether it succeeded and, when it did, the startup info read
 * from the backend's answer (null otherwise).
 */
public delegate void GarvaRoStartupQueryRes(bool res, StartupInfo info);
