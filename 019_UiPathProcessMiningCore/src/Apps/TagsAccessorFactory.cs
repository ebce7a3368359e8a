using System.Collections.Generic;
using System.Linq;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Exceptions;

namespace UiPath.ProcessMining.Core.Apps;

public static class TagsAccessorFactory
{
    public static TagsAccessor Create(IList<IProcessDto> processDtos, AppModel app)
    {
        // With a single process, return the tags from its model.
        if (processDtos is [ProcessDto dto])
        {
            var oldTags = dto.Tags.FromDto(app.Resolver);
            // Validate eagerly so a bad model fails here rather than when the tags are first read.
            CheckTags(oldTags, dto.Cases.Table);

            return new TagsAccessor(() => oldTags);
        }

        return new TagsAccessor(() => (TagsDefinition?)null);
    }

    internal static void CheckTags(TagsDefinition? tags, string casesTable)
    {
        if (tags is null) return;
        
        // Name and Type must come from one table, since the key checks below inspect only the Name
        // table.
        if (tags.Type is not null && tags.Name.Table != tags.Type.Table)
            throw new BadProcessAppModelException(ErrorMessageKeys.TagsColumnsNotInSameTable, ("name", tags.Name.Id.Value), ("type", tags.Type.Id.Value));
    
        // The tags table needs to have a primary key
        if (tags.Name.Table.PrimaryKey is null)
            throw new BadProcessAppModelException(ErrorMessageKeys.MissingPrimaryKey, ("table", tags.Name.Table.Id));
    
        // There needs to be a foreign key towards the cases table
        if (tags.Name.Table.ForeignKeys.All(x => x.Reference.Table.Id != casesTable))
            throw new BadProcessAppModelException(ErrorMessageKeys.MissingCaseId, ("table", tags.Name.Table.Id));
    }
}
