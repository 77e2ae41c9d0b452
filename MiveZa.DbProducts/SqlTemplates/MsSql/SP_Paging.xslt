<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text"/>
  <xsl:template match="/Table">CREATE PROCEDURE [<xsl:value-of select="Name"/>_Paging]
    @PageIndex int,
    @PageSize int
AS
BEGIN
    SET NOCOUNT ON;
    SELECT <xsl:for-each select="Columns/Column">[<xsl:value-of select="Name"/>]<xsl:if test="position()!=last()">, </xsl:if></xsl:for-each>
    FROM [<xsl:value-of select="Name"/>]
    ORDER BY <xsl:for-each select="Columns/Column[IsPrimaryKey='true'] | Columns/Column[1][not(../Column[IsPrimaryKey='true'])]">[<xsl:value-of select="Name"/>]<xsl:if test="position()!=last()">, </xsl:if></xsl:for-each>
    OFFSET (@PageIndex - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
</xsl:template>
</xsl:stylesheet>
