/*
 * Immutable record holding seven IField values, one per due-date property.
 */
namespace UiPath.ProcessMining.Core.Apps;

public record DueDatesDefinition(
    IField Name,
    IField Type,
    IField ActualDate,
    IField ExpectedDate,
    IField IsOnTime,
    IField Cost,
    IField Difference
);
