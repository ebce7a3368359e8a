/*
 * Carries one page of data plus the paging counts around it.
 */
namespace UiPath.ProcessMining.Core.Common.Dto;

public record PagedResponse<T>(int PageNumber, int PageSize, int TotalRecords, int TotalPages, T Data);
