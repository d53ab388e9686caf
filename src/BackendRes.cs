/*
 * The answer of a cloud data store: whether the request succeeded and, with it, the data read (or
 * written), else the error's text.
 */
public delegate void BackendRes(bool res, string data);
