/*
 * Maps a FieldId to its IField; the signature has no failure result.
 */
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Model.Queries;

public delegate IField GetFieldFunc(FieldId id);
